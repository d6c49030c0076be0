// Stand-in for the client's FriendTeamData: holds the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.App.FriendTeam
{
    public class FriendTeamData
    {
        public void AddMember(FriendTeamMemberInfo p0)
        { }
        public FriendTeamMemberInfo GetMember(uint p0)
        { return default; }
        public List<FriendTeamMemberInfo> GetMembers()
        { return default; }
        public uint id;
        public bool IsMember(uint p0)
        { return default; }
        public object Leader;
        public Dictionary<object, object> Liveness = new Dictionary<object, object>();
        public string Name;
        public void RemoveMember(uint p0)
        { }
        public void Reset()
        { }
        public void SetLeader(uint p0)
        { }
        public void SetName(string p0)
        { }
    }
}
