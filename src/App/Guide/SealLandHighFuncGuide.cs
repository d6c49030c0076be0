/*
 * Guide gated on the shared static canStartCamp: a value of 0 blocks start. On a step with special
 * 1, the step's tip is rebuilt to name that camp before advancing.
 */
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Activity;
using Dalnoro.Hotfix;
using Dalnoro.Defined;
using Dalnoro.App;

namespace Dalnoro.App.Guide
{
    public class SealLandHighFuncGuide : CommonFuncGuide
    {
        /// <summary>
        /// Static and shared by all instances; 0 means no camp is set and start is blocked.
        /// </summary>
        public static byte canStartCamp;

        public SealLandHighFuncGuide(uint id) : base(id)
        {
        }

        public override bool IsCheckCanStart()
        {
            if (canStartCamp == 0)
            {
                return false;
            }
            return base.IsCheckCanStart();
        }

        public override void GoToNextGuide()
        {
            if (controller.guideInfo != null && controller.guideInfo.special == 1)
            {
                // The tip is overwritten before base.GoToNextGuide runs, so the step that follows
                // uses the formatted text.
                controller.guideInfo.tip = string.Format(LangDefined.GetText("恭喜通关{0}封印之贴！唉？这里的封印怎么变了？"), Enums.UnitCamp.GetName(canStartCamp));
            }
            base.GoToNextGuide();
        }
    }
}
