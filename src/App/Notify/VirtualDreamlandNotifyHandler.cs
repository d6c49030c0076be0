/*
 * Reports 1 when the VirtualDreamLand function is open, manager info exists, its levelId is above
 * dreamLandWipeLevel and dreamLandWipeAward has been claimed fewer times than its limit. Listeners
 * recount after each mopping-up and when the App.VirtualDreamlandOpen click-once key is set.
 */
using System;
using Dalnoro.App.VirtualDreamland;
using Dalnoro.App.Award;
using Dalnoro.App.User;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.App.Notify
{
    public class VirtualDreamlandNotifyHandler : BaseNotifyHandle
    {
        public VirtualDreamlandNotifyHandler(Int32 type)
            : base(type)
        {

        }

        public override void Destroy()
        {
            base.Destroy();
            HotfixPlayerPrefsUtil.OnSetCLickOnceType -= OnSetCLickOnceType;
            HotfixVirtualDreamlandManager.OnMoppingUp -= OnMoppingUp;
        }

        public override void Init()
        {
            base.Init();
            // Removing before adding keeps one subscription per event across repeated Init calls.
            HotfixPlayerPrefsUtil.OnSetCLickOnceType -= OnSetCLickOnceType;
            HotfixVirtualDreamlandManager.OnMoppingUp -= OnMoppingUp;

            HotfixPlayerPrefsUtil.OnSetCLickOnceType += OnSetCLickOnceType;
            HotfixVirtualDreamlandManager.OnMoppingUp += OnMoppingUp;
        }

        void OnMoppingUp()
        {
            DispatchNotify();
        }

        /// <summary>
        /// Other click-once keys are ignored; only this exact string triggers a notify.
        /// </summary>
        void OnSetCLickOnceType(String type)
        {
            if (type == "App.VirtualDreamlandOpen")
            {
                DispatchNotify();
            }
        }

        public override Int32 GetCount()
        {
            if (LevelOpenVerify.IsOpen(FuncFixedId.VirtualDreamLand, false))
            {
                VirtualDreamlandInfo info = VirtualDreamlandManager.info;
                // Casting to Object forces a plain reference test against null, bypassing any ==
                // overload on the info type.
                if ((Object)info != null)
                {
                    if (info.levelId > HotProjectDefined.dreamLandWipeLevel)
                    {
                        Boolean limitover;
                        // With a limit of 3, two claims give 1 and three claims give 0; a levelId
                        // at or below dreamLandWipeLevel always gives 0.
                        Int32 limitTime = AwardManager.GetAwardIsLimit(HotProjectDefined.dreamLandWipeAward, out limitover);
                        Int32 awardCount = AwardManager.GetTimes(HotProjectDefined.dreamLandWipeAward);

                        if (limitTime > awardCount)
                        {
                            return 1;
                        }
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    return 0;
                }
            }
            return 0;
        }
    }
}
