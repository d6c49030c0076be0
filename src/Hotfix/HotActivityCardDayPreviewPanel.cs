/*
 * Replaces ActivityCardDayPreviewPanel.Init to list every award of every child card definition in
 * a loop scroll view. On first use it adds a HotfixCurrencyLoopScrollView to the ScrollView child.
 * Its item prefab is bound to the ActivityCardDayPreviewItem hotfix name and laid out vertically,
 * 6 per line, in 120 by 160 cells. Later calls reuse that component and only rebuild the data.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Module;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof (ActivityCardDayPreviewPanel))]
    internal class HotActivityCardDayPreviewPanel
    {
        [ReplaceFunction]
        private static void Init(ActivityCardDayPreviewPanel source, object obj, bool isResume)
        {
            var scrollView = source.transform.Find("ScrollView").gameObject;
            var hotfixCurrencyLoopScrollView = scrollView.GetComponent<HotfixCurrencyLoopScrollView>();
            // The component's presence shows that setup has already run, so the prefab and layout
            // are configured once per panel.
            if (hotfixCurrencyLoopScrollView == null)
            {
                var child = source.transform.GetComponent<Mount.PrefabMount>().GetGameObject("ActivityCardDayPreviewIcon");
                var currencyLoopBaseItem = child.AddComponent<HotfixCurrencyLoopBaseItem>();
                currencyLoopBaseItem.hotfixName = typeof (ActivityCardDayPreviewItem).Name;
                hotfixCurrencyLoopScrollView = scrollView.AddComponent<HotfixCurrencyLoopScrollView>();
                hotfixCurrencyLoopScrollView.ConfigScrollView(child, ArrangeDirection.Vertical, 120f, 160f, 0.0f, 6,
                    true);
            }

            // obj is taken as an ActivityInfo, and each entry wraps an ActivityCardDayIconInfo
            // under the key "Info". For example, two children with 3 and 2 awards give 5 entries
            // in child order.
            var info = obj as ActivityInfo;
            var infoList = new List<HotfixCurrencyLoopBaseInfo>();
            var childList = info.definition.childList;
            for (var childIndex = 0; childIndex < childList.Count; ++childIndex)
            {
                var def = childList[childIndex] as ActivityCardDayDefinition;
                for (var awardIndex = 0; awardIndex < def.awardList.list.Count; ++awardIndex)
                {
                    var dayIconInfo = new ActivityCardDayIconInfo();
                    dayIconInfo.def = def;
                    dayIconInfo.award = def.awardList.list[awardIndex];
                    infoList.Add(new HotfixCurrencyLoopBaseInfo
                    {
                        hotfixExtendedDict = new Dictionary<string, object>
                        {
                            {
                                "Info", dayIconInfo
                            }
                        }
                    });
                }
            }

            hotfixCurrencyLoopScrollView.Init(infoList);
        }
    }
}
