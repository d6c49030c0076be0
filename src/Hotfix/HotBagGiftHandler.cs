/*
 * Hooks the bag's gift handler so that it re-notifies on every bag item click, and counts gift
 * items that should show a red dot. Init runs the handler's own Init through its hotfix handle,
 * keeps the instance in a static field and subscribes to HotBagPanel's click event, and Destroy
 * unsubscribes. Init must come before any click, because the callback reads the stored instance.
 */
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.Bag;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App;
using Dalnoro.App.Quest;
using Dalnoro.App.UI;
using UnityEngine;
using wxb;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(BagGiftHandler))]
    [AutoInitAndRelease]
    class HotBagGiftHandler
    {
        /// <summary>
        /// Only one handler instance is tracked: a second Init overwrites it, and Destroy leaves it
        /// set.
        /// </summary>
        private static BagGiftHandler _source;
        private static wxb.Hotfix __Hotfix_Init;
        private static wxb.Hotfix __Hotfix_Destroy;
        private static wxb.Hotfix __Hotfix_GetCount;

        [ReplaceFunction]
        public static void Init(BagGiftHandler source)
        {
            __Hotfix_Init.Invoke(source);
            _source = source;
            HotBagPanel.OnClickBagItem += OnBagItemClick;
        }

        [ReplaceFunction]
        public static void Destroy(BagGiftHandler source)
        {
            __Hotfix_Destroy.Invoke(source);
            HotBagPanel.OnClickBagItem -= OnBagItemClick;
        }

        private static void OnBagItemClick()
        {
            _source.DispatchNotify();
        }

        [ReplaceFunction]
        public static int GetCount(BagGiftHandler source)
        {
            // A null list gives 0. For example, two mergeable gift items, one with its red-dot
            // flag set under the Other panel flag rather than Gift, count as 1.
            List<ItemInfo> items = ItemManager.GetItemsByPanelFlag(BagPanelFlag.Gift);
            int count = 0;
            if (items != null)
            {
                for (int i = 0; i < items.Count; ++i)
                {
                    ItemInfo itemInfo = items[i];
                    if (ItemManager.IsCanMerge(itemInfo.definition) &&
                        HotfixPlayerPrefsUtil.GetBagItemRedShow((uint)BagPanelFlag.Other, itemInfo.itemId))
                    {
                        ++count;
                    }
                }
            }
            return count;
        }
    }
}
