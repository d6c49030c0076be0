/*
 * Clicking an ActivitySupplyButton item, through this replacement handler, opens the module named
 * after the SupplyPopupPanel type.
 */
using Dalnoro.App.UI;
using Dalnoro.Module;
using wxb;
using UnityEngine;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivitySupplyButton))]
    internal class HotActivitySupplyButton
    {
        [ReplaceFunction]
        static void OnClickItem(ActivitySupplyButton source, GameObject go)
        {
            UIManager.ShowModule(typeof(Module.SupplyPopupPanel).Name);
        }

    }
}
