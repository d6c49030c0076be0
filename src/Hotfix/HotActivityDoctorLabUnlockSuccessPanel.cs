/*
 * Replaces the unlock-success panel's Init and OnClose. Init runs the original and then sets the
 * "Toggle" child's ToggleButton from an optional bool passed as the third element of an object[]
 * argument, defaulting to unselected. OnClose hides the panel module by its type name.
 */
using wxb;
using Dalnoro.Module;
using Dalnoro.Defined;
using Dalnoro.App.UI;
using Dalnoro.App;
using Dalnoro.Mount;
using Dalnoro.App.Util;
using Dalnoro.App.Quest;
using Dalnoro.App.Activity;
using UnityEngine;

namespace Dalnoro.Hotfix{
    /// <summary>
    /// Hot-fix for activity UI display and refreshing.
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivityDoctorLabUnlockSuccessPanel))]
    class HotActivityDoctorLabUnlockSuccessPanel {
        static wxb.Hotfix __Hotfix_Init;

        [ReplaceFunction]
        public static void Init(ActivityDoctorLabUnlockSuccessPanel panel, object obj, bool isResume) {
            __Hotfix_Init.Invoke(panel, obj, isResume);
            Transform toggleTf = panel.transform.Find("Toggle");
            if(toggleTf != null) {
                bool toggleSelected = false;
                // For example, obj = {a, b, true} selects the toggle; a two-element array, a
                // non-array or a non-bool third element leaves it false.
                if (obj is object[]) {
                    object[] data = obj as object[];
                    if (data != null && data.Length >= 3 && data[2] is bool) {
                        toggleSelected = (bool)data[2];
                    }
                }
                ToggleButton tb = toggleTf.GetComponent<ToggleButton>();
                if(tb != null) {
                    tb.selected = toggleSelected;
                }
            }
        }

        [ReplaceFunction]
        private static void OnClose(ActivityDoctorLabUnlockSuccessPanel panel, GameObject button = null) {
            // The clicked button argument is not used; the module is hidden by the panel class's
            // type name.
            UIManager.HideModule(typeof(ActivityDoctorLabUnlockSuccessPanel).Name, true);
        }
    }
}
