/*
 * Runs the friends panel's list through static methods that stand in for MyFriendsPanel's own.
 * OnEnable stores the panel in Panel and subscribes to the invite-mode button and to
 * FriendTeamManager's invite success and error events, and OnDisable removes the same handlers.
 * RefreshFriendsList takes a fresh list from GetFriendsList, sorted by FriendsSort, filters it
 * while InviteMode is on, and hands it to the scroll view. Invite results then drop single entries
 * from the scroll view's datasList without a rebuild.
 */
using System.Collections.Generic;
using UnityEngine;
using wxb;
using Dalnoro.App.Friends;
using Dalnoro.App.FriendTeam;
using Dalnoro.Module;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(MyFriendsPanel))]
    [AutoInitAndRelease]
    internal class HotMyFriendsPanel
    {
        /// <summary>
        /// Holds the last panel passed to OnEnable, because the button and invite handlers get no
        /// panel argument. It is not cleared on disable, but the handlers are unsubscribed at that
        /// point.
        /// </summary>
        static MyFriendsPanel Panel;

        [ReplaceFunction]
        static void Init(MyFriendsPanel source, uint userid)
        {
            source.ReplaceOldFunction(userid);
            // The invite-mode button is visible exactly while FriendTeamManager.InviteMode is
            // true, so clearing the mode and calling Init again hides it.
            source.transform.Find("InviteModeBtn").gameObject.SetActive(FriendTeamManager.InviteMode);
        }

        [ReplaceFunction]
        static void RefreshFriendsList(MyFriendsPanel source)
        {
            var _myFriendsSV = source.GetPrivateField("_myFriendsSV") as FriendsListScrollView;
            var _tipsLabel = source.GetPrivateField("_tipsLabel") as GameObject;
            var _selectUserId = (uint)source.GetPrivateField("_selectUserId");
            var friends = source.CallPrivateMethod("GetFriendsList", true) as List<FriendsItemInfo>;

            if(FriendTeamManager.InviteMode && friends != null)
            {
                for (int i = 0; i < friends.Count; i++)
                {
                    var item = friends[i];
                    var teamName = string.Empty;
                    item.friendInfo.passHotData.TryGetValue("TeamName", out teamName);
                    // In invite mode a friend stays only if IsOpen holds and they are not a
                    // member, not already invited and have no TeamName. A missing TeamName key
                    // leaves null, which IsNullOrEmpty treats as no team.
                    if(!FriendTeamManager.IsOpen(item.friendInfo)
                    || FriendTeamManager.IsMember(item.friendInfo.userId)
                    || FriendTeamManager.IsInvited(item.friendInfo)
                    || !string.IsNullOrEmpty(teamName))
                    {
                        friends.RemoveAt(i);
                        // Stepping i back after RemoveAt makes the next pass read the item that
                        // moved into slot i. Without it, the item right after each removed one
                        // would be skipped.
                        i--;
                    }
                }
            }

            var findIndex = 0;
            if(_selectUserId != 0)
            {
                // The selection is searched after filtering, so a selected friend removed above,
                // or a _selectUserId of 0, falls back to index 0.
                findIndex = friends.FindIndex((FriendsItemInfo item) => { return item.friendInfo.userId == _selectUserId; });
                if(findIndex < 0)
                {
                    findIndex = 0;
                }
            }

            _myFriendsSV.Init(friends, findIndex);

            // The tips label shows only for an empty list, for example in invite mode when every
            // friend was filtered out.
            if(friends.Count == 0)
            {
                _tipsLabel.SetActive(true);
            }
            else
            {
                _tipsLabel.SetActive(false);
            }
        }

        [ReplaceFunction]
        public static void OnDisable(MyFriendsPanel panel)
        {
            panel.ReplaceOldFunction();
            UIEventListener.Get(panel.transform.Find("InviteModeBtn").gameObject).onClick -= OnClickInviteModeBtn;
            FriendTeamManager.OnInviteFriendSuccess -= OnInviteFriendSuccess;
            FriendTeamManager.OnInviteFriendError -= OnInviteFriendError;
        }

        [ReplaceFunction]
        public static void OnEnable(MyFriendsPanel panel)
        {
            Panel = panel;
            panel.ReplaceOldFunction();
            // Each += here is matched by a -= in OnDisable; without that, every re-enable would
            // add another subscription and the handlers would run once per enable.
            UIEventListener.Get(panel.transform.Find("InviteModeBtn").gameObject).onClick += OnClickInviteModeBtn;
            FriendTeamManager.OnInviteFriendSuccess += OnInviteFriendSuccess;
            FriendTeamManager.OnInviteFriendError += OnInviteFriendError;
        }

        static void OnClickInviteModeBtn(GameObject go)
        {
            // InviteMode is cleared before Init runs so that Init hides the button.
            FriendTeamManager.InviteMode = false;
            Init(Panel, 0);
        }

        static void OnInviteFriendSuccess(uint userid)
        {
            RemoveFromMyFriendList(userid);
        }

        static void OnInviteFriendError(uint userid)
        {
            RemoveFromMyFriendList(userid); 
        }

        static void RemoveFromMyFriendList(uint userid)
        {
            if (Panel == null)
            {
                return;
            }
            var _myFriendsSV = Panel.GetPrivateField("_myFriendsSV") as FriendsListScrollView;
            FriendsItemInfo itemInfo = null;
            // This is a linear search over the scroll view's datasList. Only the first entry with
            // the userid is removed, and no match changes nothing.
            for (int i = 0; i < _myFriendsSV.datasList.Count; i++)
            {
                if (_myFriendsSV.datasList[i].friendInfo.userId == userid)
                {
                    itemInfo = _myFriendsSV.datasList[i];
                    break;
                }
            }
            if (itemInfo != null)
            {
                _myFriendsSV.RemoveIntoNoInit(itemInfo);
            }
        }

        [ReplaceFunction]
        static List<FriendsItemInfo> GetFriendsList(MyFriendsPanel panel, bool isSort)
        {
            List<FriendsItemInfo> friends = new List<FriendsItemInfo>();
            if (isSort)
            {
                // With isSort set, FriendsManager.myFriendsList itself is reordered, not only the
                // returned list.
                FriendsManager.myFriendsList.Sort(FriendsSort);
            }
            for (var i = 0; i < FriendsManager.myFriendsList.Count; i++)
            {
                friends.Add(new FriendsItemInfo(FriendsManager.myFriendsList[i]));
            }
            return friends;
        }

        static int FriendsSort(MyFriendInfo x, MyFriendInfo y)
        {
            // Higher online values sort first: x.online 1 against y.online 0 returns -1, putting x
            // ahead.
            if (x.online < y.online)
                return 1;

            if (x.online > y.online)
                return -1;

            // 全部相同
            if (x.online == 0)
            {
                // Reaching here means both online values are equal. With online 0, higher
                // fightPower goes first, then lower userId; offlineTime is not compared.
                if (x.fightPower < y.fightPower)
                    return 1;

                if (x.fightPower > y.fightPower)
                    return -1;

                if (x.userId > y.userId)
                    return 1;

                if (x.userId < y.userId)
                    return -1;

                return 0;
            }
            else
            {
                // With a nonzero online value, the larger offlineTime goes first, then higher
                // fightPower, then lower userId.
                if (x.offlineTime < y.offlineTime)
                    return 1;

                if (x.offlineTime > y.offlineTime)
                    return -1;

                if (x.fightPower < y.fightPower)
                    return 1;

                if (x.fightPower > y.fightPower)
                    return -1;

                if (x.userId > y.userId)
                    return 1;

                if (x.userId < y.userId)
                    return -1;

                return 0;
            }
        }
    }
}
