// Stand-in for the client's FriendTeamMemberInfo: holds the fields the hot-fix reads.
using System;

namespace Dalnoro.App.FriendTeam
{
    public class FriendTeamMemberInfo
    {
        public uint HeadBorder;
        public uint HeadImgId;
        public uint HonorId;
        public bool isLeader;
        public bool isSelf;
        public uint Level;
        public string Nickname;
        public int pos_t;
        public int Role;
        public DateTime time;
        public uint TitleId;
        public uint userId;
        public int fightPower_t;
    }
}
