/*
 * Stands in for FriendsPanel methods to pick the opening tab, show the friend count and leave
 * team-invite mode when it no longer applies. OnEnable keeps the panel in a static field, which
 * Init's friend count then reads, so OnEnable must run before Init. Tab changes hide every child
 * panel before the stored hook shows the new one, and then recompute the enclosing panel's depth.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Friends;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Module;
using wxb;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(FriendsPanel))]
    public class HotFriendsPanel
    {
        /// <summary>
        /// Set only in OnEnable and read by RefreshFriendNum.
        /// </summary>
        static FriendsPanel Panel;

        private static wxb.Hotfix __Hotfix_Init;
        private static wxb.Hotfix __Hotfix_OnDisable;
        private static wxb.Hotfix __Hotfix_OnEnable;
        private static wxb.Hotfix __Hotfix_OnSelectChanged;

        [ReplaceFunction]
        public static void Init(FriendsPanel panel, object obj = null, bool isResume = false)
        {
            panel.maskAlpha = 0.7f;
            var _infoObjArray = ClassPrivateTool.GetPrivateField(panel, "_infoObjArray", null) as object[];
            // Cleared first so that an int or empty argument does not reuse an array from an
            // earlier opening.
            ClassPrivateTool.SetPrivateField(panel, "_infoObjArray", null, null);
            var _tabBar = ClassPrivateTool.GetPrivateField(panel, "_tabBar", null) as TabBar;
            if (obj is int)
            {
                _tabBar.SelectIndex = Convert.ToInt32(obj);
            }
            else if (obj is object[])
            {
                // For an array argument, element 0 is the tab index and the whole array is kept
                // for the child panels.
                _infoObjArray = obj as object[];
                ClassPrivateTool.SetPrivateField(panel, "_infoObjArray", _infoObjArray, null);
                _tabBar.SelectIndex = Convert.ToInt32(_infoObjArray[0]);
            }
            else
            {
                _tabBar.SelectIndex = 0;
            }
            RefreshFriendNum();
        }
        [ReplaceFunction]
        public static void OnDisable(FriendsPanel panel)
        {
            __Hotfix_OnDisable.Invoke(panel);
            // Closing the panel always leaves invite mode, so friend rows reopened later show chat
            // instead of invite.
            FriendTeamManager.InviteMode = false;

        }

        [ReplaceFunction]
        public static void OnEnable(FriendsPanel panel)
        {
            Panel = panel;
            __Hotfix_OnEnable.Invoke(panel);
        }

        [ReplaceFunction]
        static void OnSelectChanged(FriendsPanel source, int index)
        {
            var _childPanelList = ClassPrivateTool.GetPrivateField(source, "_childPanelList", null) as Dictionary<string, GameObject>;
            var _infoObjArray = ClassPrivateTool.GetPrivateField(source, "_infoObjArray", null) as object[];
            // All child panels are hidden before the hook runs, so only the one it activates stays
            // visible.
            foreach (KeyValuePair<string, GameObject> _pair in _childPanelList)
            {
                _pair.Value.SetActive(false);
            }
            if (index != 0)
            {
                //取消组队邀请
                FriendTeamManager.InviteMode = false;
            }
            __Hotfix_OnSelectChanged.Invoke(source, index);
            // The depth is recomputed after the hook, because the tab change can alter the panel's
            // layering.
            var parentPanel = source.GetComponentInParent<BasePanel>();
            if (parentPanel != null)
            {
                parentPanel.depth = UIManager.depthHandler.GetDepthByLayer(parentPanel.gameObject);
            }
        }
     
        static void RefreshFriendNum()
        {
            var _friendNum = Panel.transform.Find("FriendNum").GetComponent<UILabel>();
            // Shows "count/max", where max is the VIP table's friendMaxNum for the current VIP
            // level, for example "12/50".
            _friendNum.text = string.Format(LangDefined.GetText("{0}/{1}"), FriendsManager.myFriendsList.Count, VIPDefined.GetInstance().GetVipTimesByField("friendMaxNum", UserManager.vipLevel));
        }
    }
}
