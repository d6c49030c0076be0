/*
 * Hooks the bag's material handler the same way as the gift handler. Init runs the handler's own
 * Init, keeps the instance in a static field and subscribes to HotBagPanel's click event, and
 * Destroy unsubscribes. Each click calls the handler's private OnInitializeEvent through a
 * reflection helper, so Init must have run first.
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
    [ReplaceType(typeof(BagMaterailHandler))]
    [AutoInitAndRelease]
    class HotBagMaterailHandler
    {
        private static BagMaterailHandler _source;
        private static wxb.Hotfix __Hotfix_Init;
        private static wxb.Hotfix __Hotfix_Destroy;
        private static wxb.Hotfix __Hotfix_GetCount;

        [ReplaceFunction]
        public static void Init(BagMaterailHandler source)
        {
            __Hotfix_Init.Invoke(source);
            _source = source;
            // Subscribing again without a Destroy in between adds a second handler, and one click
            // would then call it twice.
            HotBagPanel.OnClickBagItem += OnBagItemClick;
        }

        [ReplaceFunction]
        public static void Destroy(BagMaterailHandler source)
        {
            __Hotfix_Destroy.Invoke(source);
            HotBagPanel.OnClickBagItem -= OnBagItemClick;
        }

        private static void OnBagItemClick()
        {
            _source.CallPrivateMethod("OnInitializeEvent");
        }

        [ReplaceFunction]
        public static int GetCount(BagMaterailHandler source)
        {
            // Counts material items that are mergeable and whose red-dot flag, stored under the
            // Other panel flag, is set. A null list gives 0.
            List<ItemInfo> items = ItemManager.GetItemsByPanelFlag(BagPanelFlag.Material);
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
