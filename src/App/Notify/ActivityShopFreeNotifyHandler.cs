/*
 * Flags a shop-type activity that the player has not yet looked at, or that offers a free item
 * with purchases left. Award claims of type shop dispatch with the activity id. Any state change
 * dispatches with its id regardless of type, and the parameterless activity state change
 * dispatches with 0. Init adds these three subscriptions and Destroy removes them.
 */
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.App.Notify
{
    internal class ActivityShopFreeNotifyHandler : ActivityNotifyHandle
    {
        public ActivityShopFreeNotifyHandler(int type) : base(type) { }
        public override void Init()
        {
            base.Init();
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityEvent;
            ActivityManager.OnStateChange += OnStateChange;
            ActivityManager.OnActivityStateChange += OnActivityStateChange;
        }
        public override void Destroy()
        {
            base.Destroy();
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityEvent;
            ActivityManager.OnStateChange -= OnStateChange;
            ActivityManager.OnActivityStateChange -= OnActivityStateChange;
        }
        private void OnActivityStateChange()
        {
            DispatchNotifyWithId(0);
        }

        private void OnStateChange(uint id, string type)
        {
            DispatchNotifyWithId(id);
        }
        private void OnGetActivityEvent(uint activityId, uint sub, string type)
        {
            if (type == "shop")
                DispatchNotifyWithId(activityId);
        }
        public override int GetCountById(object id)
        {
            //初始化会获取类型下的所有子类型活动数据 id=0有可能也注册到活动类型管理器中
            ActivityInfo info = ActivityManager.GetActivityInfo(System.Convert.ToUInt32(id));
            if (info == null)
                return 0;
            // Open state is checked by id here, and any type other than shop then returns 0.
            if ((HotfixActivityOpenState)ActivityManager.GetActivityOpenState(info.id) != HotfixActivityOpenState.open)
                return 0;
            if (info.definition.type != "shop")
                return 0;
            // An activity not yet looked at lights the point before any child is examined, even if
            // nothing in it is free.
            if (!ActivityManager.GetActivityLook(info))
            {
                return 1;
            }

            foreach (var childInfoDefinition in info.definition.childList)
            {
                ActivityShopDefinition childDefinition = childInfoDefinition as ActivityShopDefinition;
                // Because the nested if has no braces, the cost check below runs only for children
                // with awardId 0.
                if (childDefinition.awardId == 0)
                    //没有需求物品 并且可以继续购买
                    if (childDefinition.costList.list == null || childDefinition.costList.list.Count == 0)
                    {
                        int leftTimes;
                        bool isShow;
                        // Both isShow and the remaining count come from the manager; the child
                        // qualifies only when it is shown and at least one purchase remains.
                        leftTimes = ActivityManager.GetAwardLeftTimes(info, childDefinition, out isShow);
                        if (isShow && leftTimes > 0)
                        {
                            return 1;
                        }
                    }
            }
            return 0;
        }
    }
}
