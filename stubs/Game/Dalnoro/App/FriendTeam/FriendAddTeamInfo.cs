// Stand-in for the client's FriendAddTeamInfo: holds the fields the hot-fix reads.
using System;
using System.Collections.Generic;

namespace Dalnoro.App.FriendTeam
{
    public class FriendAddTeamInfo
    {
        public void AddMember(FriendTeamMemberInfo p0)
        { }
        public List<FriendTeamMemberInfo> GetMembers()
        { return default; }
        public uint id;
        public bool isApplay;
        public bool isFull;
        public string Name;
        public uint num;
        public void SetName(string p0)
        { }
        public DateTime lastTime;
        public List<object> playerList = new List<object>();
    }
}
