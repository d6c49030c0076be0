// Stand-in for the client's NewTeamArenaRecordInfo: holds the fields the hot-fix reads.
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
        public static NewTeamArenaRecordInfo Parse(SpObject p0, object p1)
        { return default; }
    }
}
