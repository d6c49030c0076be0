/*
 * Stands in for two FriendsManager requests. The one-key accept or reject request is throttled,
 * with the hook running only after the throttle check passes.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Friends;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Fight;
using Dalnoro.Defined;
using Dalnoro.Module;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(FriendsManager))]
    class HotFriendsManager
    {
        private static wxb.Hotfix __Hotfix_ReqGetFriendAdventureHeroList;
        private static wxb.Hotfix __Hotfix_ReqOneKeyAcceptFriends;

        [ReplaceFunction]
        public static void ReqGetFriendAdventureHeroList(uint userId, string name,int type)
        {
          
        }
        /// <summary>
        /// Last passing time for accept (_time1) and for reject (_time2), so the two actions
        /// throttle separately.
        /// </summary>
        private static float _time1;
        private static float _time2;
        [ReplaceFunction]
        public static void ReqOneKeyAcceptFriends(List<uint> idList, bool isAccept)
        {
            if (isAccept)
            {
                // Calls within 0.6 s of the last passing call are refused, and the time is not
                // updated. For example, with an accept at 10.0, a call at 10.5 is blocked and one
                // at 10.7 passes.
                if (Time.time - _time1 <= 0.6f)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("请勿频繁操作"), 1f);
                    return;
                }
                _time1 = Time.time;
            }
            else
            {
                if (Time.time - _time2 <= 0.6f)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("请勿频繁操作"), 1f);
                    return;
                }
                _time2 = Time.time;
            }
            // The replaced method is static, so the hook is invoked with a null instance.
            __Hotfix_ReqOneKeyAcceptFriends.Invoke(null, idList, isAccept);
        }
    }
}
