// Stand-in for the client's TeamArenaHandler: the player's arena team, its applicants and the team requests.
// The command names are the stand-in's own (src names none for these requests), and so are those of the server's pushes: a
// player joined the team, "teamArena.join" (UserId), and a message of the team's chat, "teamArena.chat" (a chat row).
using System;
using System.Collections.Generic;
using Dalnoro.App.Chat;
using Dalnoro.App.Net;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Qingame.Sproto;

namespace Dalnoro.App
{
    public class TeamArenaHandler
    {
        public const string JoinCommand = "teamArena.join";
        public const string ChatCommand = "teamArena.chat";

        public TeamArenaHandler()
        {
            SocketConnection.AddCommandListener(JoinCommand, TeamArenaJoin);
            SocketConnection.AddCommandListener(ChatCommand, OnTeamChatFromServer);
        }

        // The server's push: a player joined the team.
        public void TeamArenaJoin(SpRpcResult sp)
        {
            TeamArenaPlayerInfo player = NewPlayer(sp.Data);
            applyList.RemoveAll(p => p.userId == player.userId);
            info.playerList.Add(player);
        }
        public static ChatInfo NewChatInfo(SpObject obj)
        {
            return ChatInfo.CreateFromProto(obj);
        }
        // A teammate's message, added to the chat.
        private static void OnTeamChatFromServer(SpRpcResult sp)
        {
            ChatManager.AddOtherNew(NewChatInfo(sp.Data), true);
        }
        public TeamArenaTeamInfo info;
        public void ReqMyTeamRankInfo()
        {
            SocketConnection.SendAsync("teamArena.myTeam", null, result =>
            {
                if (result.Data == null)
                {
                    info = null;
                    return;
                }
                info = new TeamArenaTeamInfo();
                info.id = result.Data["Id"]?.AsUint() ?? 0;
                info.userId = result.Data["UserId"]?.AsUint() ?? 0;
                info.fightPower = result.Data["FightPower"]?.AsInt() ?? 0;
                foreach (SpObject obj in result.Data["PlayerList"]?.ToSpObjectList() ?? new List<SpObject>())
                {
                    info.playerList.Add(NewPlayer(obj));
                }
            });
        }
        public List<TeamArenaPlayerInfo> applyList = new List<TeamArenaPlayerInfo>();
        public object fightPhy;
        public bool IsOpen(bool isShowTip)
        {
            return LevelOpenVerify.IsOpen(FuncFixedId.TeamArena, isShowTip);
        }
        public event Action<bool> OnArenaFinish;
        // The answer takes the applicant off the list; one let in arrives by TeamArenaJoin.
        public void ReqDecideJoin(uint teamId, int userId, bool isAgree)
        {
            SocketConnection.SendAsync("teamArena.decideJoin", new SpTable("TeamId", teamId, "UserId", userId, "IsAgree", isAgree), result =>
            {
                applyList.RemoveAll(p => p.userId == userId);
            });
        }

        private static TeamArenaPlayerInfo NewPlayer(SpObject obj)
        {
            TeamArenaPlayerInfo player = new TeamArenaPlayerInfo();
            player.userId = obj["UserId"]?.AsInt() ?? 0;
            player.ParseExtend(obj);
            return player;
        }
    }
}
