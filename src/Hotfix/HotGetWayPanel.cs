/*
 * After the replaced GetWayPanel.Init runs, a panel whose private _isEquip flag is false gets a
 * localized title in its name label. Equipment panels keep the title Init gave them.
 */
using Dalnoro.Defined;
using Dalnoro.Module;

namespace Dalnoro.Hotfix
{
    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(Dalnoro.Module.GetWayPanel))]
    internal class HotGetWayPanel
    {
        private static wxb.Hotfix __Hotfix_Init;

        [wxb.ReplaceFunction]
        static void Init(Dalnoro.Module.GetWayPanel panel, object obj = null, bool isResume = false)
        {
            __Hotfix_Init.Invoke(panel, obj, isResume);
            if (!(bool)ClassPrivateTool.GetPrivateField(panel, "_isEquip"))
            {
                (ClassPrivateTool.GetPrivateField(panel, "_panelNameLabel") as UILabel).text = LangDefined.GetText("获取道具");
            }
        }
    }
}
