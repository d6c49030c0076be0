/*
 * Flags a shop activity whose related shop is also open and offers its first item free and still
 * unclaimed. Only award claims of type shop trigger a refresh, dispatched with the claimed
 * activity id. Init re-subscribes after removing, and Destroy unsubscribes.
 */
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.App.Notify
{
    /// <summary>
    /// 同类型shop活动  是否可以购买
    /// </summary>
    public class ActivityShopCatNotifyHandler : ActivityNotifyHandle
    {
        public ActivityShopCatNotifyHandler(int type) : base(type) { }
        public override void Init()
        {
            base.Init();
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
        }
        public override void Destroy()
        {
            base.Destroy();
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
        }
        private void OnGetActivityAwardEvent(uint id, uint arg2, string type)
        {
            if (type == "shop")
                DispatchNotifyWithId(id);
        }
        public override int GetCountById(object id)
        {
            uint t = GetUint(id);
            if (t > 0)
            {
                ActivityInfo info = ActivityManager.GetActivityInfo(t);
                // Both the activity and its relationInfo must be open, and the related activity
                // needs at least one child; an id of 0 or a missing activity returns 0 directly.
                if (info != null && (HotfixActivityOpenState)ActivityManager.GetActivityOpenState(info) == HotfixActivityOpenState.open && info.relationInfo != null && (HotfixActivityOpenState)ActivityManager.GetActivityOpenState(info.relationInfo) == HotfixActivityOpenState.open && info.relationInfo.definition.childList.Count > 0)
                {
                    ActivityShopDefinition childDefinition = info.relationInfo.definition.childList[0] as ActivityShopDefinition;
                    // Only the first child is considered, and an empty cost list means it is free.
                    if (!ActivityManager.IsGetAwardOver(childDefinition) && childDefinition.costList.list.Count == 0)
                    {
                        return 1;
                    }
                }
            }
            return 0;
        }
    }
}
