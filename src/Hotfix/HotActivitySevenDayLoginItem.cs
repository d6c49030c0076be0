/*
 * After ActivitySevenDayLoginItem's hooked RefreshUI, clears the reward icon's number label. For a
 * day-7 entry whose reward list has exactly one entry, it also replaces the _heroNameLabel text
 * with a fixed localized string.
 */
using wxb;
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.Module;
using Dalnoro.App.UI;
using Dalnoro.App.Util;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivitySevenDayLoginItem))]
    class HotActivitySevenDayLoginItem
    {
        private static wxb.Hotfix __Hotfix_RefreshUI;

        [ReplaceFunction]
        public static void RefreshUI(ActivitySevenDayLoginItem source)
        {
            __Hotfix_RefreshUI.Invoke(source);
            var _commonIcon = ClassPrivateTool.GetPrivateField(source, "_commonIcon") as CommonIcon;
            
            if (_commonIcon != null)
            {
                _commonIcon.numLabel = string.Empty;
            }    

            var _commonHead = ClassPrivateTool.GetPrivateField(source, "_heroNameLabel") as UILabel;
            var data = source.Info;

            // Other days, and entries with a missing or multi-entry reward list, keep the text set
            // by the hooked method.
            if (data.activityDef.getList != null && data.activityDef.getList.list.Count == 1 && data.activityDef.day == 7)
            {
                _commonHead.text = LangDefined.GetText("蔡文姬");
            }
        }
    }
}
