// Stand-in for the client's FriendTeamData: holds the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.App.FriendTeam
{
    public class FriendTeamData
    {
        private readonly List<FriendTeamMemberInfo> _members = new List<FriendTeamMemberInfo>();

        // A member already in the team under the same user id is replaced.
        public void AddMember(FriendTeamMemberInfo info)
        {
            if (info == null)
            {
                return;
            }
            RemoveMember(info.userId);
            _members.Add(info);
            if (info.isLeader)
            {
                Leader = info;
            }
        }
        public FriendTeamMemberInfo GetMember(uint userId)
        {
            return _members.Find(p => p.userId == userId);
        }
        public List<FriendTeamMemberInfo> GetMembers()
        {
            return _members;
        }
        public uint id;
        public bool IsMember(uint userId)
        {
            return GetMember(userId) != null;
        }
        public FriendTeamMemberInfo Leader;
        public LivenessInfo Liveness = new LivenessInfo();
        public string Name;
        public void RemoveMember(uint userId)
        {
            _members.RemoveAll(p => p.userId == userId);
            if (Leader != null && Leader.userId == userId)
            {
                Leader = null;
            }
        }
        public void Reset()
        {
            _members.Clear();
            Leader = null;
            Liveness.Reset();
            id = 0;
            Name = null;
        }
        public void SetLeader(uint userId)
        {
            Leader = null;
            foreach (FriendTeamMemberInfo member in _members)
            {
                member.isLeader = member.userId == userId;
                if (member.isLeader)
                {
                    Leader = member;
                }
            }
        }
        public void SetName(string name)
        {
            Name = name;
        }

        // Each member's liveness by user id; the team's is their sum.
        public class LivenessInfo
        {
            public Dictionary<uint, int> Values = new Dictionary<uint, int>();
            public int SelfLiveness;

            public int TeamLiveness
            {
                get
                {
                    int sum = 0;
                    foreach (int value in Values.Values)
                    {
                        sum += value;
                    }
                    return sum;
                }
            }

            public void Reset()
            {
                Values.Clear();
                SelfLiveness = 0;
            }
        }
    }
}
