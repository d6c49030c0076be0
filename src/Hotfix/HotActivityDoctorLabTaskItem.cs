/*
 * Replaces the doctor-lab task item's RefreshUI with a guarded version. It returns early when the
 * item's Info, its pInfo or its Definition is missing. Otherwise it runs the original refresh and
 * then rewrites the progress, experience and description labels and the completed marker.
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

namespace Dalnoro.Hotfix {
    /// <summary>
    /// Hot-fix for activity UI display and refreshing.
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivityDoctorLabTaskItem))]
    class HotActivityDoctorLabTaskItem {
        /// <summary>
        /// Handle to the original RefreshUI; the base refresh runs first so the label writes below
        /// land on top of it.
        /// </summary>
        static wxb.Hotfix __Hotfix_RefreshUI;

        [ReplaceFunction]
        static void RefreshUI(ActivityDoctorLabTaskItem item) {
            if(item.Info == null || item.Info.pInfo == null || item.Info.pInfo.Definition == null) {
                return;
            }

            __Hotfix_RefreshUI.Invoke(item);

            UILabel _numLabel = ClassPrivateTool.GetPrivateField(item, "_numLabel") as UILabel;
            if(_numLabel != null && item.Info != null && item.Info.pInfo != null) {
                // Clamps the step before display and writes it back into pInfo, e.g. CurrentStep 7
                // with stepMax 5 becomes 5 and shows "5/5".
                if(item.Info.pInfo.CurrentStep > (long)item.Info.pInfo.Definition.stepMax) {
                    item.Info.pInfo.CurrentStep = (long)item.Info.pInfo.Definition.stepMax;
                }
                _numLabel.text = item.Info.pInfo.CurrentStep.ToString() + "/" + item.Info.pInfo.Definition.stepMax.ToString();
                // The same local is reused in turn for the experience label and then the
                // description label.
                _numLabel = item.transform.Find("Tween/ExpLabel").GetComponent<UILabel>();
                _numLabel.text = "+" + item.Info.pInfo.Definition.doctorExp.ToString();
                _numLabel = ClassPrivateTool.GetPrivateField(item, "_desLabel") as UILabel;
                _numLabel.text = item.Info.pInfo.Definition.des;
                Transform tf = item.transform.Find("Tween/Completed");
                if(tf != null) {
                    // The completed marker is shown only after the award has been taken.
                    tf.gameObject.SetActive(item.Info.pInfo.hasGetAward);
                }
            }
        }
    }
}
