/*
 * Guide tied to the guarantee activity with id GuaranteeId. It may start only while that activity
 * exists and is Open. It counts as passed when the activity is Closed, or Open with a nonzero
 * heroId in its guarantee info, before the base rule is consulted.
 */
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Award;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using UnityEngine;
using Dalnoro.Hotfix;

namespace Dalnoro.App.Guide
{
    public class GuaranteeFuncGuide : CommonFuncGuide
    {
        /// <summary>
        /// Public and static, so every instance reads the same activity id.
        /// </summary>
        public static uint GuaranteeId = 402760u;

        public GuaranteeFuncGuide(uint id) : base(id)
        {
        }

        public override bool IsCanPass()
        {
            ActivityInfo ai = ActivityManager.GetActivityInfo(GuaranteeId);
            if (ai != null)
            {
                // These activity checks run before the base check, so a closed activity passes the
                // guide whatever the base reports.
                ActivityOpenState aos = ActivityManager.GetActivityOpenState(ai);
                if (aos == ActivityOpenState.Closed)
                {
                    return true;
                }
                else if (aos == ActivityOpenState.Open && HotfixActivityManager.activityGuaranteeHandler.GetGuarantInfo(GuaranteeId).heroId != 0)
                {
                    return true;
                }
            }
            return base.IsCanPass();
        }

        public override bool IsCheckCanStart()
        {
            ActivityInfo ai = ActivityManager.GetActivityInfo(GuaranteeId);
            if (ai != null)
            {
                // A missing activity and any state other than Open both block start.
                ActivityOpenState aos = ActivityManager.GetActivityOpenState(ai);
                if (aos != ActivityOpenState.Open)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            return base.IsCheckCanStart();
        }
    }
}
