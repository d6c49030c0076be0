/*
 * Lets this guide start only when activity 401101 is shown as a small icon, activity 400703 is in
 * its Activity open state, and that activity's child with subId 28 is a shop definition whose
 * award is not used up. The base class makes the last check.
 */
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;

namespace Dalnoro.App.Guide
{
    public class ActivityFreeItemGuide : CommonFuncGuide
    {
        public ActivityFreeItemGuide(uint id) : base(id)
        {
        }

        public override bool IsCanPass()
        {
            return base.IsCanPass();
        }

        public override bool IsCheckCanStart()
        {
            ActivityInfo moneyTree = ActivityManager.GetActivityInfo(401101);
            if (moneyTree == null || ActivityManager.IsShowActivity(moneyTree) != ActivityShowState.ShowIconSmall)
                return false;

            ActivityInfo actPointExchange = ActivityManager.GetActivityInfo(400703);
            if (ActivityManager.GetActivityOpenState(400703) != ActivityOpenState.Activity)
                return false;

            // Find gives null when no child has subId 28, and the as cast gives null for a child
            // that is not an ActivityShopDefinition. Either case stops the guide at the next
            // check.
            ActivityShopDefinition shopDef = actPointExchange.definition.childList.Find(p => p.subId == 28) as ActivityShopDefinition;
            if (shopDef == null || ActivityManager.IsGetAwardOver(actPointExchange, shopDef))
                return false;

            return base.IsCheckCanStart();
        }
    }
}
