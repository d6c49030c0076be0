/*
 * Records whether the activity bar is being set up for the fight view, in the static IsFight flag,
 * before passing each call to the original method.
 */
using Qingame;
using Dalnoro.App.Activity;
using Dalnoro.Enums;
using Dalnoro.Module;
using wxb;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// 2019.8.12
    /// 支持在战斗页面屏蔽活动icon的展示
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(ToolActivityBar))]
    public class HotToolActivityBar
    {
        public static bool IsFight = false;
        static wxb.Hotfix __Hotfix_Init;
        static wxb.Hotfix __Hotfix_RefreshButton;

        [ReplaceFunction]
        public static void Init(ToolActivityBar source, bool isShow)
        {
            IsFight = isShow;
            __Hotfix_Init.Invoke(source, isShow);
        }

        [ReplaceFunction]
        public static void RefreshButton(ToolActivityBar source, bool isShow)
        {
            // Goes through the replaced Init, so IsFight is updated and the original Init runs
            // before the original RefreshButton on every refresh.
            Init(source, isShow);
            __Hotfix_RefreshButton.Invoke(source, isShow);

        }
    }
}
