// Stand-in for the client's FriendsManager: the friend list it is given, and the players who asked to be friends, pushed
// by the server as "friends.apply" (UserId: the stand-in's own names) until they are accepted or refused.
// Left empty: ReqGetFriendAdventureHeroList (src's patches replace them and do not call them).
using System;
using System.Collections.Generic;
using Dalnoro.App.Net;

namespace Dalnoro.App.Friends
{
    public static class FriendsManager
    {
        public static Action<List<uint>> OnAddFriendsEvent;
        public static Action<MyFriendInfo> OnDelFriendsEvent;
        // The friends a heart went to or came from, and whether they were received.
        public static Action<List<MyFriendInfo>, bool> OnInteractionEvent;
        public static List<MyFriendInfo> myFriendsList = new List<MyFriendInfo>();
        public static int maxFriends;
        public static readonly List<uint> addRequests = new List<uint>();
        public static readonly List<uint> chatUsers = new List<uint>();
        public static readonly List<uint> applyList = new List<uint>();
        public const string ApplyCommand = "friends.apply";

        static FriendsManager()
        {
            SocketConnection.AddCommandListener(ApplyCommand, result => applyList.Add(result.Data["UserId"].AsUint()));
        }

        public static bool IsExist(uint userId)
        {
            return myFriendsList.Exists(p => p.userId == userId);
        }

        public static MyFriendInfo GetMyFriendInfo(uint userId)
        {
            return myFriendsList.Find(p => p.userId == userId);
        }

        public static bool IsFriendsFull(bool showTips = false)
        {
            return maxFriends > 0 && myFriendsList.Count >= maxFriends;
        }

        public static List<uint> GetCanInteractionFriends()
        {
            return myFriendsList.ConvertAll(p => p.userId);
        }

        private static void DispatchInteractionEvent(List<MyFriendInfo> infos, bool isGet)
        {
            OnInteractionEvent?.Invoke(infos, isGet);
        }

        public static void ReqAddFriends(uint userId, bool showTips = false)
        {
            addRequests.Add(userId);
        }

        public static void ReqDelFriends(uint userId, bool showTips = false)
        {
            MyFriendInfo info = GetMyFriendInfo(userId);
            if (info != null)
            {
                myFriendsList.Remove(info);
                OnDelFriendsEvent?.Invoke(info);
            }
        }

        public static bool AddChat(uint userId, uint level, string nickName, uint headId, uint headBorderId, long offlineTime)
        {
            if (chatUsers.Contains(userId))
            {
                return false;
            }
            chatUsers.Add(userId);
            return true;
        }

        public static void ReqGetFriendAdventureHeroList(uint userId, string name, int type)
        {
        }

        public static void ReqOneKeyAcceptFriends(List<uint> idList, bool isAccept)
        {
            applyList.RemoveAll(idList.Contains);
            if (isAccept && idList != null)
            {
                OnAddFriendsEvent?.Invoke(idList);
            }
        }
    }
}
