/*
 * Extends the main tool bar with hotfix panels and tracks whether the bar is in fight mode. Awake
 * attaches HotfixItem components on the RIGHT and TOP_CENTER children and on the bar itself.
 * OnSwitchBack and Init later cast those panels and re-initialise them with the fight flag, so
 * Awake must have run first. After each Init, CheckNewFuncOpen shows any function-open panel that
 * was saved to player prefs.
 */
using Qingame;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.TimeDate;
using Dalnoro.Enums;
using Dalnoro.Module;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ToolBar))]
    class HotToolBar
    {
        /// <summary>
        /// Records whether the bottom-left button strip was left open. It is written by
        /// HotToolBottomLeftBar only when not in fight mode.
        /// </summary>
        public static bool IsBottomLeftOpenInMain = true;
        public static bool IsFight = false;
        static wxb.Hotfix __Hotfix_Awake;
        static wxb.Hotfix __Hotfix_OnSwitchBack;
        static wxb.Hotfix __Hotfix_Init;
        [ReplaceFunction]
        static void Awake(ToolBar source)
        {
            __Hotfix_Awake.Invoke(source);
            //添加热更模块
            source.transform.Find("RIGHT").AddComponent<HotfixItem>().InitWithHotfixName("ToolRightBar");

            // The bar's own HotfixItem is reused if one is present, so a second Awake does not add
            // another component to the root.
            HotfixItem h = source.transform.GetComponent<HotfixItem>();
            if (h == null)
            {
                h = source.transform.AddComponent<HotfixItem>();
            }
            h.InitWithHotfixName(typeof(ChanllgeBtnExtend).Name);
            source.transform.Find("TOP_CENTER").AddComponent<HotfixItem>().InitWithHotfixName(typeof(ToolTopbar).Name);
        }

        /// <summary>
        /// 返回刷新
        /// </summary>
        [ReplaceFunction]
        public static void OnSwitchBack(ToolBar source, bool isShowFight)
        {
            __Hotfix_OnSwitchBack.Invoke(source, isShowFight);
            var btns = ((ToolBottomLeftBar)source.GetPrivateField("_bottomLeftBar")).GetPrivateField("_buttons") as ToolBarButtons;
            // IsFight is set before the three Init calls below, because each of them receives the
            // new value.
            IsFight = isShowFight;
            (source.GetPrivateField("_topRightBar") as ToolTopRightBar).Init(null, IsFight);
            ((ToolRightBar)source.transform.Find("RIGHT").GetComponent<HotfixItem>().panel).Init(null, IsFight);
            ((ToolTopbar)source.transform.Find("TOP_CENTER").GetComponent<HotfixItem>().panel).Init(null, IsFight);
        }

        [ReplaceFunction]
        public static void Init(ToolBar source, object obj, bool isResume)
        {
            __Hotfix_Init.Invoke(source, obj, isResume);
            // The previous mode is kept so the top-right bar is re-initialised only when the fight
            // flag actually changes. Any non-bool obj, including null, means not in fight.
            var tmplast = IsFight;
            if (obj is bool)
            {
                IsFight = (bool)obj;
                if (IsFight)
                {
                    var btns = ((ToolBottomLeftBar)source.GetPrivateField("_bottomLeftBar")).GetPrivateField("_buttons") as ToolBarButtons;
                }
            }
            else
            {
                IsFight = false;
            }
            ((ToolRightBar)source.transform.Find("RIGHT").GetComponent<HotfixItem>().panel).Init(obj, IsFight);
            if (tmplast != IsFight)
            {
                (source.GetPrivateField("_topRightBar") as ToolTopRightBar).Init(null, IsFight);
            }
            ((ToolTopbar)source.transform.Find("TOP_CENTER").GetComponent<HotfixItem>().panel).Init(null, IsFight);
            //热更主界面优先开启的功能入口
            CheckNewFuncOpen();
        }
        /// <summary>
        /// The saved id is cleared before the panel is shown, so a pending function-open panel
        /// appears at most once.
        /// </summary>
        public static void CheckNewFuncOpen()
        {
            int funcOpenId;
            if (HotfixPlayerPrefsUtil.TryToGetOpenFuncPanel(out funcOpenId))
            {
                HotfixPlayerPrefsUtil.ClearOpenFuncPanel();
                App.UI.UIManager.ShowModule("FuncOpenPanel", (uint)funcOpenId);
            }
        }
    }
}
