// Stand-in for the client's FriendsManager: the friend list the server answers, and the players who asked to be friends,
// pushed by the server as "friends.apply" (UserId) until they are accepted or refused. Each game login asks for the list
// with "friends.list"; a friend request is sent as "friends.add" (UserId), an accept or refusal as "friends.accept"
// (UserIds, IsAccept), a removal as "friends.del" (UserId). The list's and the accept's answers hold FriendList (each
// friend's UserId, Name, Level, as a member row); the removal's answer drops the friend. All are the stand-in's own names.
// Left empty: ReqGetFriendAdventureHeroList (src's patches replace them and do not call them).
using System;
using System.Collections.Generic;
using Dalnoro.App.Net;
using Dalnoro.App.User;
using Qingame.Sproto;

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
        public static readonly List<uint> chatUsers = new List<uint>();
        public static readonly List<uint> applyList = new List<uint>();
        public const string ApplyCommand = "friends.apply";
        public const string ListCommand = "friends.list";
        public const string AddCommand = "friends.add";
        public const string AcceptCommand = "friends.accept";
        public const string DelCommand = "friends.del";

        static FriendsManager()
        {
            SocketConnection.AddCommandListener(ApplyCommand, result => applyList.Add(result.Data["UserId"].AsUint()));
        }

        // The friend list, asked at each game login: the answer's friends replace the list.
        public static void RequestFriendsList()
        {
            SocketConnection.SendAsync(ListCommand, null, result =>
            {
                myFriendsList.Clear();
                AddFriends(result.Data);
            });
        }

        // The answer's friends join the list; their ids are returned.
        private static List<uint> AddFriends(SpObject data)
        {
            List<uint> ids = new List<uint>();
            foreach (SpObject row in SpUtil.ToSpObjectArray(data["FriendList"]))
            {
                UserInfo user = (UserInfo)BaseUserInfo.ToFromProtoBase(new UserInfo(), row);
                user.id = user.userId.ToString();
                MyFriendInfo info = new MyFriendInfo { userId = user.userId, name = user.nickName, level = user.level };
                info.userInfo = user;
                info.ParseExtend(row);
                myFriendsList.Add(info);
                ids.Add(info.userId);
            }
            return ids;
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
            SocketConnection.SendAsync(AddCommand, new SpTable("UserId", userId));
        }

        public static void ReqDelFriends(uint userId, bool showTips = false)
        {
            SocketConnection.SendAsync(DelCommand, new SpTable("UserId", userId), result =>
            {
                MyFriendInfo info = GetMyFriendInfo(userId);
                if (info != null)
                {
                    myFriendsList.Remove(info);
                    OnDelFriendsEvent?.Invoke(info);
                }
            });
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
            SpTable table = new SpTable("UserIds", new SpList<uint>(idList), "IsAccept", isAccept);
            SocketConnection.SendAsync(AcceptCommand, table, result =>
            {
                if (isAccept)
                {
                    List<uint> ids = AddFriends(result.Data);
                    OnAddFriendsEvent?.Invoke(ids);
                }
            });
        }
    }
}
