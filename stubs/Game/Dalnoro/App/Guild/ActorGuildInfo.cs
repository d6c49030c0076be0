// Stand-in for the client's ActorGuildInfo: the player's own guild, with its members.
using System;
using System.Collections.Generic;

namespace Dalnoro.App.Guild
{
    public class ActorGuildInfo : GuildInfo
    {
        public GuildUserInfo me;
        public uint contribution;
        public int RedGotNum;
        public List<uint> honor = new List<uint>();
        public List<uint> redList = new List<uint>();
        public DateTime signTime;
        public DateTime workShopGetTime;
        public int viceLeaderCount;
        private List<GuildUserInfo> _userList = new List<GuildUserInfo>();

        public List<GuildUserInfo> GetUserList()
        {
            return _userList;
        }

        public int GetViceLeaderCount()
        {
            return viceLeaderCount;
        }

        public void AddUser(GuildUserInfo member, bool replace)
        {
            if (!_userList.Contains(member))
            {
                _userList.Add(member);
            }
        }

        // The player's own entry first, the rest in the order they came.
        public void SortUserList()
        {
            if (me != null && _userList.Remove(me))
            {
                _userList.Insert(0, me);
            }
        }

        public void SetLeader(uint userId)
        {
            leaderId = userId;
        }
    }
}
