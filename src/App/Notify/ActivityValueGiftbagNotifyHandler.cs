/*
 * Computes the red point for a value gift-bag tab, where the given id is the main activity and the
 * shop activities sit in its relation ids. The three event handlers react only to shop-type
 * activities and dispatch with that activity's id; Init adds them and Destroy removes them.
 * IsTabRedPointShow is public and static, so a single related activity can be checked without an
 * instance.
 */
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.App.Notify
{
    /// <summary>
    /// 超值包
    /// id是主活动的id
    /// </summary>
    internal class ActivityValueGiftbagNotifyHandler : ActivityNotifyHandle
    {
        public override void Init()
        {
            base.Init();
            ActivityManager.OnStateChange += OnStateChange;
            ActivityManager.OnActivityStateOver += OnActivityStateOver;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
        }
        public override void Destroy()
        {
            base.Destroy();
            ActivityManager.OnStateChange -= OnStateChange;
            ActivityManager.OnActivityStateOver -= OnActivityStateOver;
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
        }
        private void OnStateChange(uint id, string type)
        {
            if (type == "shop") DispatchNotifyWithId(id);
        }
        private void OnActivityStateOver(ActivityInfo info)
        {
            if (info != null && info.definition.type == "shop")
                DispatchNotifyWithId(info.id);
        }
        private void OnGetActivityAwardEvent(uint id, uint subId, string type)
        {
            if (type == "shop")
                DispatchNotifyWithId(id);
        }
        /// <summary>
        /// The notify type is fixed here instead of being passed in by the caller as in the other
        /// handlers.
        /// </summary>
        public ActivityValueGiftbagNotifyHandler() : base(10102) { }

        public static bool IsTabRedPointShow(uint activityId)
        {
            ActivityInfo activityInfo = ActivityManager.GetActivityInfo(activityId);
            // A related activity that is not open returns false before its info is used.
            if ((HotfixActivityOpenState)ActivityManager.GetActivityOpenState(activityId) != HotfixActivityOpenState.open)
                return false;
            if (activityInfo != null)
            {
                for (int i = 0; i < activityInfo.definition.childList.Count; i++)
                {
                    if (activityInfo.definition.childList[i]  is ActivityShopDefinition)
                    {
                        ActivityShopDefinition childDefinition = (ActivityShopDefinition)activityInfo.definition.childList[i];
                        // A child is free when it has awardId 0 and either no cost entries or a
                        // first cost of count 0; only the first cost entry is looked at.
                        if (childDefinition.awardId == 0)
                            if (childDefinition.costList.list.Count == 0 || childDefinition.costList.list[0].count == 0)
                            {
                                bool isShow;
                                // This overload takes only the child definition; the item
                                // qualifies when it is shown and has at least one purchase left.
                                int leftCount = ActivityManager.GetAwardLeftTimes(childDefinition, out isShow);
                                if (isShow && leftCount > 0)
                                {
                                    return true;
                                }
                            }
                    }
                }
            }
            return false;
        }

        public override int GetCountById(object id)
        {
            ActivityInfo info = ActivityManager.GetActivityInfo(System.Convert.ToUInt32(id));
            //初始化会获取类型下的所有子类型活动数据 id=0有可能也注册到活动类型管理器中
            if (info == null || info.definition.relationIds == null || info.definition.relationIds.Length == 0)
                return 0;
            // The first related activity with a free item returns 1; a null or empty relation list
            // has already returned 0 above.
            for (int j = 0; j < info.definition.relationIds.Length; j++)
            {
                if (IsTabRedPointShow(info.definition.relationIds[j]))
                    return 1;
            }

            return 0;
        }
    }
}
