/*
 * Routes the panel's content to a HotfixItem created on its NewPanel child. Awake runs the base
 * panel setup, then attaches and names that item. Init depends on Awake having added the item; it
 * forwards its arguments to the item's VirtualDreamlandPanelNewGroup and records the open-once
 * flag. OnEnable and OnDisable are emptied.
 */
using UnityEngine;
using wxb;
using Dalnoro.Module;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// 演武堂入口热更
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(VirtualDreamlandPanel))]
    public class HotVirtualDreamlandPanel
    {
        [ReplaceFunction]
        protected static void Awake(VirtualDreamlandPanel source)
        {
            // BaseAwake is private on BaseAdaptiveMaskPanel, so it is reached by reflection; this
            // keeps the base setup without running the panel's own Awake body.
            ClassPrivateTool.CallPrivateMethod(source, typeof(App.UI.BaseAdaptiveMaskPanel), "BaseAwake", new object[] { });
            Transform trans = source.transform.Find("NewPanel");
            HotfixItem hotfixItem = trans.AddComponent<HotfixItem>();
            hotfixItem.hotfixName = "VirtualDreamlandPanelNewGroup";
            hotfixItem.InitWithHotfixName("VirtualDreamlandPanelNewGroup");
        }

        [ReplaceFunction]
        public static void Init(VirtualDreamlandPanel source, object obj = null, bool isResume = false)
        {
            HotfixItem hotfixItem = source.transform.Find("NewPanel").GetComponent<HotfixItem>();
            VirtualDreamlandPanelNewGroup panel = hotfixItem.panel as VirtualDreamlandPanelNewGroup;
            panel.Init(obj, isResume);
            App.HotfixPlayerPrefsUtil.SetCLickOnceType("App.VirtualDreamlandOpen");
        }

        /// <summary>
        /// 屏蔽其原本文字描述的部分
        /// </summary>
        /// <param name="source"></param>
        [ReplaceFunction]
        public static void OnEnable(DialogPanel source)
        {
        }

        /// <summary>
        /// The body is empty, so none of the panel's own disable handling runs.
        /// </summary>
        [ReplaceFunction]
        public static void OnDisable(DialogPanel source)
        {
        }
    }
}
