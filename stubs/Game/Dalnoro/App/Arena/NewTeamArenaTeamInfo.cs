// Stand-in for the client's NewTeamArenaTeamInfo: holds the fields the hot-fix reads.
using System.Collections.Generic;
using Dalnoro.App.FriendTeam;
using Qingame.Sproto;

namespace Dalnoro.App.Arena
{
    public class NewTeamArenaTeamInfo
    {
        public static int DefaultSort(FriendTeamMemberInfo a, FriendTeamMemberInfo b)
        {
            return b.fightPower_t.CompareTo(a.fightPower_t);
        }

        public int id;
        public List<FriendTeamMemberInfo> members = new List<FriendTeamMemberInfo>();
        public string name;
        public static NewTeamArenaTeamInfo ParseRankInfo(object p0)
        { return default; }
        public uint rank;
        public int score;
        public static int SortByPos(FriendTeamMemberInfo a, FriendTeamMemberInfo b)
        {
            return a.pos_t.CompareTo(b.pos_t);
        }
        public static NewTeamArenaTeamInfo Parse(SpObject p0)
        { return default; }
    }
}
