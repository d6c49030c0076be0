/*
 * Replaces the equipment box notifier so that its count reflects only boxes whose bag red-dot flag
 * is set. Init runs __Hotfix_Init, keeps the handler in the static _source and subscribes to
 * HotBagPanel.OnClickBagItem; Destroy unsubscribes. A bag item click recounts through OnItemChange
 * with id 0, which stores the result in the private _itemCount field and dispatches the notify.
 */
using System;
using Dalnoro.App;
using Dalnoro.App.Notify;
using wxb;
using Dalnoro.Defined;
using Dalnoro.App.Property;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(EquipBoxNotifyHandler))]
    class HotEquipBoxNotifyHandler
    {
        /// <summary>
        /// A single static reference, so only the most recently initialized handler is recounted on
        /// bag clicks.
        /// </summary>
        private static EquipBoxNotifyHandler _source;

        private static wxb.Hotfix __Hotfix_Init;
        private static wxb.Hotfix __Hotfix_Destroy;
        private static wxb.Hotfix __Hotfix_OnShowItemInfo;

        [ReplaceFunction]
        public static void Init(EquipBoxNotifyHandler source)
        {
            __Hotfix_Init.Invoke(source);
            _source = source;
            HotBagPanel.OnClickBagItem += OnBagItemClick;
        }

        [ReplaceFunction]
        public static void Destroy(EquipBoxNotifyHandler source)
        {
            __Hotfix_Destroy.Invoke(source);
            HotBagPanel.OnClickBagItem -= OnBagItemClick;
        }


        static void OnBagItemClick()
        {
            // Id 0 bypasses the id filter in OnItemChange and forces a full recount.
            _source.CallPrivateMethod("OnItemChange", (uint)0, (long)0);
        }
        
        [ReplaceFunction]
        static void OnItemChange(EquipBoxNotifyHandler source, uint id, long count)
        {
            // Changes to items outside equipBoxIdList are ignored, except for the id 0 recount.
            if (Array.IndexOf(ProjectDefined.GetInstance().equipBoxIdList, id) == -1 && id != 0)
            {
                return;
            }

            long itemCount = 0;

            for (int i = 0; i < ProjectDefined.GetInstance().equipBoxIdList.Length;i++)
            {
                if (HotfixPlayerPrefsUtil.GetBagItemRedShow((uint)BagTab.Artifact, ProjectDefined.GetInstance().equipBoxIdList[i]))
                {
                    itemCount += ItemManager.GetItemCount(ProjectDefined.GetInstance().equipBoxIdList[i]);
                }
                // The loop stops at the first positive total, so itemCount signals whether any
                // flagged box is held rather than giving a full sum. Example: with boxes a, b and
                // c, if a is flagged with 0 and b is flagged with 3, the result is 3 and c is
                // never checked.
                if(itemCount > 0)
                {
                    break;
                }
            }

            source.SetPrivateField("_itemCount", itemCount);
            source.DispatchNotify();
        }
    }
}
