/*
 * Patches the doctor-lab reward icon so that claimed, locked and disable handling follow the rules
 * below. SetGotState and SetOpenState leave preview icons untouched, and OnDisable restores the
 * rarity-effect flag before the original runs.
 */
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Module;
using wxb;
using static ClassPrivateTool;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivityDoctorLabRewardIcon))]
    class HotActivityDoctorLabRewardIcon
    {
        static wxb.Hotfix __Hotfix_SetGotState;
        static wxb.Hotfix __Hotfix_SetOpenState;
        static wxb.Hotfix __Hotfix_OnDisable;

        [ReplaceFunction]
        static void SetGotState(ActivityDoctorLabRewardIcon icon, bool isGot)
        {
            // Preview icons keep their look.
            if (icon.isPreview) return;

            CommonIcon _icon = GetPrivateField(icon, "_icon") as CommonIcon;
            (GetPrivateField(icon, "_gotSign") as GameObject).SetActive(isGot);
            if (_icon != null)
            {
                _icon.SetGray(isGot);
                _icon.isSelect = isGot;
            }
        }

        [ReplaceFunction]
        public static void SetOpenState(ActivityDoctorLabRewardIcon icon, bool isOpen)
        {
            // Stored before the preview check, so preview icons still record the open state.
            SetPrivateField(icon, "_isOpen", isOpen);

            if (icon.isPreview) return;

            bool _isSupper = (bool)GetPrivateField(icon, "_isSupper");
            GameObject _lockSign = GetPrivateField(icon, "_lockSign") as GameObject;
            // The lock is shown only on super icons that are not open. Normal icons never show it.
            if (_isSupper)
            {
                _lockSign.SetActive(!isOpen);
            }
            else
            {
                _lockSign.SetActive(false);
            }

        }

        [ReplaceFunction]
        static void OnDisable(ActivityDoctorLabRewardIcon source)
        {
            // A failure while reading or setting the field is swallowed, so the original OnDisable
            // still runs.
            try {
                var icon = GetPrivateField(source, "_icon") as CommonIcon;
            if (icon != null) {
                SetPrivateField(icon, "_isShowRarityEffect", true);
            }
            }
            catch {

            }
            __Hotfix_OnDisable.Invoke(source);
        }
    }
}
