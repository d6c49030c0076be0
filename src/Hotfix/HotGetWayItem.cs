/*
 * Runs the replaced GetWayItem.RefreshUI, then hides the go-to button when there is no panel go-to
 * definition or the info's definition type is 2. Otherwise the button is left as RefreshUI set it.
 */
using UnityEngine;
using Dalnoro.Module;

namespace Dalnoro.Hotfix
{
    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(Dalnoro.Module.GetWayItem))]
    public class HotGetWayItem
    {
        private static wxb.Hotfix __Hotfix_RefreshUI;

        [wxb.ReplaceFunction]
        public static void RefreshUI(Dalnoro.Module.GetWayItem source)
        {
            __Hotfix_RefreshUI.Invoke(source);
            var _panelGoToDef = ClassPrivateTool.GetPrivateField(source, "_panelGoToDef") as Dalnoro.Defined.PanelGoToDefinition;
            var _gotoBtn = ClassPrivateTool.GetPrivateField(source, "_gotoBtn") as GameObject;
            if (_panelGoToDef == null || source.Info.definition.type == 2)
            {
                _gotoBtn.SetActive(false);
            }
        }
    }
}
