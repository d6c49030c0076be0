// Stand-in for the client's TeamArenaHandler: keeps what it is given and hands it back.
using System;
using System.Collections.Generic;
using Dalnoro.App.Chat;
using Dalnoro.Defined;
using Qingame.Sproto;

namespace Dalnoro.App
{
    public class TeamArenaHandler
    {
        public void TeamArenaJoin(SpRpcResult sp)
        { }
        public static ChatInfo NewChatInfo(SpObject obj)
        { return default; }
        public TeamArenaTeamInfo info;
        public void ReqMyTeamRankInfo()
        { }
        public List<TeamArenaPlayerInfo> applyList = new List<TeamArenaPlayerInfo>();
        public object fightPhy;
        public bool IsOpen(bool p0)
        { return default; }
        public event Action<bool> OnArenaFinish;
        public void ReqDecideJoin(uint teamId, int userId, bool isAgree)
        { }
    }
}
