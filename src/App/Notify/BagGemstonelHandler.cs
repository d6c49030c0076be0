/*
 * Drives a yes/no red dot for reward items in the bag. Item count changes, item initialization and
 * bag item clicks each call DispatchNotify so the count is recomputed, and Destroy removes those
 * same three subscriptions. GetCount scans the items carrying the LIST_REWARD panel flag and
 * returns 1 on the first match, otherwise 0.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.Property;

namespace Dalnoro.App.Notify
{
    public class BagGemstonelHandler : BaseNotifyHandle
    {
        public BagGemstonelHandler(int type) : base(type, 0) { }
        public override void Init()
        {
            ItemManager.OnCountChange += OnCountChange;
            ItemManager.OnInitializeEvent += OnInitializeEvent;
            Hotfix.HotBagPanel.OnClickBagItem += OnClickBag;
        }

        void OnInitializeEvent()
        {
            DispatchNotify();
        }

        void OnCountChange(uint arg1, long arg2)
        {
            DispatchNotify();
        }
        void OnClickBag()
        {
            DispatchNotify();
        }
        public override int GetCount()
        {
            List<ItemInfo> itemInfos = ItemManager.GetItemsByPanelFlag(BagPanelFlag.LIST_REWARD);
            if (itemInfos != null)
            {
                for (int i = 0; i < itemInfos.Count; i++)
                {
                    ItemInfo info = itemInfos[i];
                    // An item counts only when its definition is usable and its player-prefs
                    // red-dot flag is still set. The first such item ends the scan, so the result
                    // is a flag and not a tally.
                    if (ItemDefined.GetInstance().IsCanUse(info.definition)  && Dalnoro.App.HotfixPlayerPrefsUtil.GetBagItemRedShow(5, info.itemId))
                    {
                        return 1;
                    }
                }
            }

            return 0;
        }

        public override void Destroy()
        {
            base.Destroy();
            ItemManager.OnCountChange -= OnCountChange;
            ItemManager.OnInitializeEvent -= OnInitializeEvent;
            Hotfix.HotBagPanel.OnClickBagItem -= OnClickBag;
            Debug.LogWarning("BagGemstonelHandler Destroy");
        }
    }
}
