// Stand-in for the client's FriendAddTeamInfo: holds the fields the hot-fix reads.
using System;
using System.Collections.Generic;

namespace Dalnoro.App.FriendTeam
{
    public class FriendAddTeamInfo
    {
        private readonly List<FriendTeamMemberInfo> _members = new List<FriendTeamMemberInfo>();
        public void AddMember(FriendTeamMemberInfo member)
        {
            _members.Add(member);
        }
        public List<FriendTeamMemberInfo> GetMembers()
        {
            return _members;
        }
        public uint id;
        public bool isApplay;
        public bool isFull;
        public string Name;
        public uint num;
        public void SetName(string name)
        {
            Name = name;
        }
        public DateTime lastTime;
        public List<object> playerList = new List<object>();
    }
}
