// Stand-in for the client's FriendTeamInviteInfo: holds the fields the hot-fix reads.

namespace Dalnoro.App.FriendTeam
{
    public class FriendTeamInviteInfo
    {
        public int id;
        public object leaderInfo;
        public int number;
        public string teamName;
        public int time;
    }
}
