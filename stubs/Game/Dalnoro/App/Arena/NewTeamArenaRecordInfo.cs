// Stand-in for the client's NewTeamArenaRecordInfo: holds the fields the hot-fix reads.
using System.Collections.Generic;
using Qingame.Sproto;

namespace Dalnoro.App.Arena
{
    public class NewTeamArenaRecordInfo
    {
        public int addScore;
        public object fightTeamInfo;
        public int userid;
        public List<uint> VideoId = new List<uint>();
        public bool win;
        public static NewTeamArenaRecordInfo Parse(SpObject p0, object p1)
        { return default; }
    }
}
