/*
 * Replaces Awake, Refresh and Init of ActivityCarnivalItem. Awake attaches a HotfixItem running
 * ActivityCarnivalItemExtend and links it back to the item. Refresh can then call the extension's
 * RefreshFront before the original and RefreshUI after it. Init fills a missing _superInfo with
 * the pile-prize entry whose subId equals the definition's superSubId, then refreshes.
 */
using System;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Quest;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Module;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof (ActivityCarnivalItem))]
    internal class HotActivityCarnivalItem
    {
        private static wxb.Hotfix __Hotfix_Awake;
        private static wxb.Hotfix __Hotfix_Refresh;
        private static wxb.Hotfix __Hotfix_Init;

        [ReplaceFunction]
        private static void Awake(ActivityCarnivalItem item)
        {
            __Hotfix_Awake.Invoke(item);
            // Updating the panel order is best-effort, and any exception from a missing scroll
            // view or panel is ignored.
            try
            {
                UIUtil.UpdatePanelOrder((item.GetPrivateField("_scrollView") as UIScrollView).GetComponent<UIPanel>());
            }
            catch
            {
            }

            var hotfixItem = item.GetComponent<HotfixItem>();
            // An existing HotfixItem is reused, so repeated Awake calls do not add a second one.
            if (hotfixItem == null)
                hotfixItem = item.transform.AddComponent<HotfixItem>();
            hotfixItem.InitWithHotfixName(typeof (ActivityCarnivalItemExtend).Name);
            (hotfixItem.panel as ActivityCarnivalItemExtend).source = item;
        }

        [ReplaceFunction]
        private static void Refresh(ActivityCarnivalItem item)
        {
            // Without a HotfixItem only the original Refresh runs.
            var hotfixItem = item.GetComponent<HotfixItem>();
            if (hotfixItem != null)
                (hotfixItem.panel as ActivityCarnivalItemExtend).RefreshFront(item);
            __Hotfix_Refresh.Invoke(item);
            if (hotfixItem != null)
                (hotfixItem.panel as ActivityCarnivalItemExtend).RefreshUI(item);
        }

        [ReplaceFunction]
        private static void Init(ActivityCarnivalItem item, ActivityCarnivalDefinition def)
        {
            __Hotfix_Init.Invoke(item, def);
            var superInfo = item.GetPrivateField("_superInfo") as PilePrizeInfo;
            // Returns early, without calling Refresh, when the original Init already set
            // _superInfo or when there is no _pileInfo.
            if (superInfo != null)
                return;
            var pileInfo = item.GetPrivateField("_pileInfo") as ActivityInfo;
            if (pileInfo == null)
                return;
            var listById = ActivityManager.activityPilePrizeHandler.GetListById(pileInfo);
            if (listById != null && listById.Count > 0)
                for (var index = 0; index < listById.Count; ++index)
                    if (listById[index].subId == def.superSubId)
                    {
                        superInfo = listById[index];
                        item.SetPrivateField("_superInfo", superInfo);
                        break;
                    }

            // Refresh runs even when no matching entry was found.
            item.Refresh();
        }
    }
}
