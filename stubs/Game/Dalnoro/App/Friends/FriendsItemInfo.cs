// Stand-in for the client's class FriendsItemInfo: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.App.Friends
{
    public class FriendsItemInfo
    {
        public FriendsItemInfo()
        {
        }

        public FriendsItemInfo(MyFriendInfo friendInfo)
        {
            this.friendInfo = friendInfo;
        }

        public MyFriendInfo friendInfo;
    }
}
