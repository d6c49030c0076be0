/*
 * Extends MarqueePanel.Init: after the hook runs, a MarqueePanelEx component is added on the
 * transform of the panel's private _label and initialised.
 */
using wxb;
using Dalnoro.App.Util;
using Dalnoro.Module;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(MarqueePanel))]
    [AutoInitAndRelease]
    public class HotMarqueePanel
    {
        private static wxb.Hotfix __Hotfix_Init;
        #region override

        [ReplaceFunction]
        static void Init(MarqueePanel panel, object obj = null, bool isResume = false)
        {
            __Hotfix_Init.Invoke(panel, obj, isResume);
            // The component is attached to the label's transform rather than the panel, and it
            // receives the panel before Init runs.
            MarqueePanelEx item = HotfixUIUtil.AddHotfixItemComponent<MarqueePanelEx>((panel.GetPrivateField("_label") as UILabel).transform);
            item.panel = panel;
            item.Init();
        }
        #endregion
    }
}
