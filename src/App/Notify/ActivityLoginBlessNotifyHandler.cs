/*
 * Shows a dot on a login-bless activity when sign-ins remain unused, when a next round is flagged
 * before the final rank is reached, or when the reward at the current sign rank is unclaimed. A
 * join event of type loginBless refreshes that activity's id. Init and Destroy add and remove that
 * one handler.
 */
using Dalnoro.App.Notify;
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using System;
using Dalnoro.Enums;
using Dalnoro.App.Quest;

namespace Dalnoro.App.Notify
{
    public class ActivityLoginBlessNotifyHandler : ActivityNotifyHandle
    {
        public ActivityLoginBlessNotifyHandler(int type) : base(type) { }

        public override void Init()
        {
            base.Init();
            ActivityManager.OnJoinActivityEvent += this.OnJoin;
        }


        void OnJoin(uint arg1, uint arg2, string arg3, int? arg4)
        {
            if (arg3 == "loginBless")
            {
                this.DispatchNotifyWithId(arg1);
            }
        }
        public override void Destroy()
        {
            base.Destroy();
            ActivityManager.OnJoinActivityEvent -= this.OnJoin;
        }

        public override int GetCountById(object id)
        {
            uint activityId = GetUint(id);
            ActivityLoginBlessData data = HotfixActivityManager.activityLoginBlessHandler.GetData(activityId);
            // Unused sign days are enough on their own: signDay 3 with usedSign 2 returns 1
            // without looking at rewards.
            if (data.usedSign < data.signDay)
            {
                return 1;
            }
            else
            {
                // The last child whose type is 2 gives the end rank, and usedSign is compared with
                // it only when data.next is set.
                ActivityLoginBlessDefintion end = (ActivityLoginBlessDefintion)data.activityInfo.definition.childList.FindLast(p => ((ActivityLoginBlessDefintion)p).type == 2);
                if (data.next && data.usedSign != end.rank)
                {
                    return 1;

                }

                for (int i = 0; i < data.activityInfo.definition.childList.Count; i++)
                {
                    ActivityLoginBlessDefintion child = (ActivityLoginBlessDefintion)data.activityInfo.definition.childList[i];
                    // Children are walked in order, and the first unclaimed child whose rank
                    // equals usedSign returns 1. If no child matches, the result is 0.
                    if (!data.alreadyGetSubId.Contains(child.subId))
                    {
                        if (data.usedSign == child.rank)
                        {
                            return 1;
                        }

                        if (i == data.activityInfo.definition.childList.Count - 1)
                        {
                            return 0;
                        }
                    }
                }
            }


            return 0;
        }
    }
}
