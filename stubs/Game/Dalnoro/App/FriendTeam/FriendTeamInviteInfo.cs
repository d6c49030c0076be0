// Stand-in for the client's FriendTeamInviteInfo: holds the fields the hot-fix reads.
using System;

namespace Dalnoro.App.FriendTeam
{
    public class FriendTeamInviteInfo
    {
        public int id;
        public FriendTeamMemberInfo leaderInfo = new FriendTeamMemberInfo();
        public int number;
        public string teamName;
        public DateTime time;
    }
}
