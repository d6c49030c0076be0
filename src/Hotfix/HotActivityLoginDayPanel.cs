/*
 * Hooks the login-day panel to configure its scroll view and drive an optional extension panel.
 * Awake runs the replaced Awake, lays out the scroll view from the Grid's cell size and per-line
 * count, and attaches a HotfixItem to an "Extend" child if one exists. Init runs the replaced Init
 * and then forwards the activity info to that child's ActivityLoginDayPanelExtend. Init relies on
 * Awake having added the component.
 */
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Module;
using Dalnoro.Mount;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivityLoginDayPanel))]
    class HotActivityLoginDayPanel
    {
        private static wxb.Hotfix __Hotfix_Awake;
        private static wxb.Hotfix __Hotfix_Init;

        [wxb.ReplaceFunction]
        static void Awake(ActivityLoginDayPanel source)
        {
            __Hotfix_Awake.Invoke(source);

            var _scrollView = source.GetPrivateField("_scrollView") as ActivityLoginDayScrollView;
            var _prefabMount = source.GetPrivateField("_prefabMount") as PrefabMount;

            var grid = _scrollView.transform.Find("Grid").GetComponent<UIGrid>();
            // A Grid maxPerLine of 0 falls back to 4 items per line.
            _scrollView.ConfigScrollView(_prefabMount.GetGameObject("ActivityLoginDayItem"), ArrangeDirection.VerticalUpRightDefault, grid.cellWidth, grid.cellHeight, 0, grid.maxPerLine == 0 ? 4 : grid.maxPerLine);

            var extend = source.transform.Find("Extend");
            // The Extend child is optional; panels without it get no extension.
            if (extend != null)
                extend.AddComponent<HotfixItem>().InitWithHotfixName(typeof(ActivityLoginDayPanelExtend).Name);
        }

        [wxb.ReplaceFunction]
        static void Init(ActivityLoginDayPanel panel, ActivityInfo info)
        {
            __Hotfix_Init.Invoke(panel, info);

            var extend = panel.transform.Find("Extend");
            // This uses the same presence check as Awake, so it only reaches a HotfixItem that
            // Awake attached.
            if (extend != null)
                (extend.GetComponent<HotfixItem>().panel as ActivityLoginDayPanelExtend).Init(info);
        }
    }
}
