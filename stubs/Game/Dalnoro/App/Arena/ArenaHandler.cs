// Stand-in for the client's ArenaHandler: the arena state of the player and the opponents the server sent
// (OnMatchingListRefresh, the stand-in's own name, hands them to the matching screen shown).
// A rival is challenged with the stand-in's own command (ChallengeCommand, sent with UserId): its answer's IsWin and Drops
// are settled on the result screens (ShowPanel) and end the arena fight (ArenaManager.OnArenaFinish).
// Left empty: ShowPanel; ParseRobotToOpponent hands back its info (src's patches replace them and do not call them).
using System;
using System.Collections.Generic;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Fight;
using Dalnoro.App.Net;
using Dalnoro.Defined;
using Qingame.Sproto;

namespace Dalnoro.App.Arena
{
    public class ArenaHandler
    {
        public const string ChallengeCommand = "arena.challenge";
        public Action OnMyInfoComplete;
        public event Action<List<ArenaPlayerInfo>> OnMatchingListRefresh;
        public ArenaPlayerInfo myPlayerInfo;
        public List<ArenaPlayerInfo> opponentList = new List<ArenaPlayerInfo>();
        public bool hasSetDefence;
        public DateTime endTime;

        public bool HasSetDefence()
        {
            return hasSetDefence;
        }

        // Seconds left in the season.
        public long LeftTime()
        {
            return Math.Max(0, (long)(endTime - DateTime.Now).TotalSeconds);
        }

        public int GetOpponentFightPower(ArenaPlayerInfo info)
        {
            return info != null ? info.fightPower : 0;
        }

        // The opponents of the server's answer (UserList, as src's other match answers name it).
        public List<ArenaPlayerInfo> ParseOpponentList(SpRpcResult result)
        {
            List<ArenaPlayerInfo> list = new List<ArenaPlayerInfo>();
            foreach (SpObject row in SpUtil.ToSpObjectArray(result.Data["UserList"]) ?? new SpObject[0])
            {
                list.Add(ArenaPlayerInfo.SetArenaPlayerInfo(null, row));
            }
            return list;
        }

        public void DirectRequestOpponentListToServer(bool isRematching = false)
        {
            SocketConnection.SendAsyncDiscRetry("c3105", new SpTable("Type", isRematching ? 1 : 0), OnOpponentListFromServer, OnOpponentListError);
        }

        private void OnOpponentListFromServer(SpRpcResult result)
        {
            opponentList = ParseOpponentList(result);
            OnMatchingListRefresh?.Invoke(opponentList);
        }

        // A failed match leaves no opponents to show.
        private void OnOpponentListError(SpRpcResult result)
        {
            opponentList.Clear();
        }

        // The fight setting's go: the rival of its parameters is challenged.
        public void ReqChallenge(FightParam param)
        {
            ArenaPlayerInfo rival = (ArenaPlayerInfo)param.extraInfo;
            SocketConnection.SendAsync(ChallengeCommand, new SpTable("UserId", rival.userId), result =>
            {
                BattleResultInfo resultInfo = new BattleResultInfo { sceneType = FightWayType.Arena };
                resultInfo.isWin = result.Data["IsWin"].AsBoolean();
                ShowPanel(DuplicateDropBoxInfo.CreateListFromPropProto(result.Data, null, null), resultInfo);
                ArenaManager.DispatchArenaFinish(resultInfo.isWin);
            });
        }

        public ArenaPlayerInfo ParseRobotToOpponent(ArenaPlayerInfo info, uint robotId)
        {
            return info;
        }

        private static void ShowPanel(List<DuplicateDropBoxInfo> infoList, BattleResultInfo resultInfo)
        {
        }
    }
}
