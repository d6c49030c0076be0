// Stand-in for the client's GuildEliteActionHandler: the guild elite run of today.
// The rank request's command and the guild answer's EliteUseTimes key are the stand-in's own (src names none).
// Left empty: LookComFight (the fight on screen).
using System;
using System.Collections.Generic;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Fight;
using Dalnoro.App.Net;
using Dalnoro.App.TimeDate;
using Qingame.Sproto;

namespace Dalnoro.App.Guild
{
    public class GuildEliteActionHandler
    {
        public class EliteInfo
        {
            public int useTimes;
        }

        public Action OnEliteActionEnd;
        public Action OnEliteActionZeroTime;
        public EliteInfo currentInfo;
        public BattleResultInfo adresult;
        public long hurtNum;
        public List<SpObject> rankList;
        public FightParam fightParam;
        // When the rank list last came from the server.
        private DateTime _cacheTime;
        public const string RankCommand = "guild.eliteRank";

        // Today's run, from the player's guild answer.
        public void RequestEliteAction(SpRpcResult result)
        {
            currentInfo = new EliteInfo { useTimes = result.Data?["EliteUseTimes"]?.AsInt() ?? 0 };
        }

        public void RequestEliteRank()
        {
            SocketConnection.SendAsync(RankCommand, null, result =>
            {
                rankList = SpUtil.ToSpObjectList(result.Data["RankList"]);
                _cacheTime = TimeManager.GetServerLocalDateTime();
            });
        }

        private void DispatchEliteActionEnd()
        {
            OnEliteActionEnd?.Invoke();
        }

        private void LookComFight(bool isSkip)
        {
        }

        public bool HasRankListData()
        {
            return rankList != null;
        }

        public void Enter(FightParam param)
        {
            fightParam = param;
        }
    }
}
