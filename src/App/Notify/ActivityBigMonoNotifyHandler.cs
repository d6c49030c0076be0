/*
 * Works out a 0-or-1 notify count for a monopoly-style activity and refreshes it when relevant
 * item counts change. GetCountById returns 1 only when the activity's show state converts to 2 and
 * the player holds at least one normal or high action item. As a side effect, it records both
 * action item ids in _itemList. Init subscribes to item count changes, and a change to any
 * recorded id dispatches with id 0, so only ids that GetCountById has already recorded cause
 * refreshes. Destroy clears the list and unsubscribes.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.Property;
using Dalnoro.Defined;

namespace Dalnoro.App.Notify
{
    public class ActivityBigMonoNotifyHandler : ActivityNotifyHandle
    {
        /// <summary>
        /// Filled lazily by GetCountById, with Contains checks keeping each id at most once. It
        /// starts empty, so OnCountChange dispatches nothing until a count has been computed.
        /// </summary>
        List<uint> _itemList = new List<uint>();
        public ActivityBigMonoNotifyHandler(int type) : base(type)
        {

        }

        public override void Init()
        {
            base.Init();
            ItemManager.OnCountChange += OnCountChange;
        }

        void OnCountChange(uint id, long count)
        {
            if (_itemList.Contains(id))
            {
                DispatchNotifyWithId(0);
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            _itemList.Clear();
            ItemManager.OnCountChange -= OnCountChange;
        }

        public override int GetCountById(object id)
        {
            uint nowId = GetUint(id);
            var info = HotfixActivityManager.activityMonopolyHandler.GetMonoInfo(nowId);
            if (info == null || info.info == null)
            {
                return 0;
            }
            var type = ActivityManager.IsShowActivity(info.info);
            // Any value other than 2 returns before the item ids are recorded. Items of an
            // activity in another state therefore never trigger refreshes through OnCountChange.
            if (Convert.ToInt32(type) != 2)
            {
                return 0;
            }
            if (_itemList.Contains(info.normalActionId) == false)
            {
                _itemList.Add(info.normalActionId);
            }
            if (_itemList.Contains(info.highActionId) == false)
            {
                _itemList.Add(info.highActionId);
            }
            if (ItemManager.GetItemCount(info.normalActionId) > 0 || ItemManager.GetItemCount(info.highActionId) > 0)
            {
                return 1;
            }
            return 0;
        }
    }
}
