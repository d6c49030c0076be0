// Stand-in for the client's NewTeamArenaRecordInfo: one fight record of the team arena, read from the server's row.
// Keys src names nowhere (UserId, IsWin, AddScore, VideoId, TeamInfo) are the stand-in's own.
using System.Collections.Generic;
using Qingame.Sproto;

namespace Dalnoro.App.Arena
{
    public class NewTeamArenaRecordInfo
    {
        public int addScore;
        public NewTeamArenaTeamInfo fightTeamInfo;
        public int userid;
        public uint[] VideoId = new uint[0];
        public bool win;
        // The enemy team is the given one, else the row's.
        public static NewTeamArenaRecordInfo Parse(SpObject obj, NewTeamArenaTeamInfo teamInfo)
        {
            NewTeamArenaRecordInfo info = new NewTeamArenaRecordInfo();
            info.userid = obj["UserId"] != null ? obj["UserId"].AsInt() : 0;
            info.win = obj["IsWin"] != null && obj["IsWin"].AsBoolean();
            info.addScore = obj["AddScore"] != null ? obj["AddScore"].AsInt() : 0;
            info.VideoId = SpUtil.ToUintArray(obj["VideoId"]);
            info.fightTeamInfo = teamInfo ?? (obj["TeamInfo"] != null ? NewTeamArenaTeamInfo.Parse(obj["TeamInfo"]) : new NewTeamArenaTeamInfo());
            return info;
        }
    }
}
