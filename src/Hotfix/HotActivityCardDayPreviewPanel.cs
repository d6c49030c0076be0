using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Module;
using wxb;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// Replaces Init of ActivityCardDayPreviewPanel so the preview is shown in a hotfix loop scroll
    /// view.
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof (ActivityCardDayPreviewPanel))]
    internal class HotActivityCardDayPreviewPanel
    {
        [ReplaceFunction]
        private static void Init(ActivityCardDayPreviewPanel source, object obj, bool isResume)
        {
            var gameObject = source.transform.Find("ScrollView").gameObject;
            var hotfixCurrencyLoopScrollView = gameObject.GetComponent<HotfixCurrencyLoopScrollView>();
            // The loop scroll view and its item template are built only on first use, and later
            // calls reuse them.
            if ((Object) hotfixCurrencyLoopScrollView == (Object) null)
            {
                var child = source.transform.GetComponent<Mount.PrefabMount>().GetGameObject("ActivityCardDayPreviewIcon");
                var currencyLoopBaseItem = child.AddComponent<HotfixCurrencyLoopBaseItem>();
                currencyLoopBaseItem.hotfixName = typeof (ActivityCardDayPreviewItem).Name;
                hotfixCurrencyLoopScrollView = gameObject.AddComponent<HotfixCurrencyLoopScrollView>();
                hotfixCurrencyLoopScrollView.ConfigScrollView(child, ArrangeDirection.Vertical, 120f, 160f, 0.0f, 6,
                    true);
            }

            var info = obj as ActivityInfo;
            var infoList = new List<HotfixCurrencyLoopBaseInfo>();
            var childList = info.definition.childList;
            // One icon is made for each award of each child definition, in child order, and each
            // is stored under the "Info" key for the item script.
            for (var index1 = 0; index1 < childList.Count; ++index1)
            {
                var def = childList[index1] as ActivityCardDayDefinition;
                for (var index2 = 0; index2 < def.awardList.list.Count; ++index2)
                {
                    var dayIconInfo = new ActivityCardDayIconInfo();
                    dayIconInfo.def = def;
                    dayIconInfo.award = def.awardList.list[index2];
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
