/*
 * Guide that starts only when the saved snow zone mode is not the sand mode and
 * SnowZoneManager.topLevelId has reached szOpenNeedLevel. IsCanPass only defers to the base.
 */
using Dalnoro;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using UnityEngine;
using Dalnoro.App.SnowZone;
using Dalnoro.Hotfix;

namespace Dalnoro.App.Guide
{
    public class SandGreenGuide : CommonFuncGuide
    {
        public SandGreenGuide(uint id) : base(id)
        {
        }

        public override bool IsCanPass()
        {
            return base.IsCanPass();
        }

        public override bool IsCheckCanStart()
        {
            //进过沙漠之绿则不再引导
            if (HotfixPlayerPrefsUtil.GetSnowZoneType() == SnowZonePanel.ModeType_Sand)
            {
                return false;
            }

            // For example, with szOpenNeedLevel at 10, a topLevelId of 9 blocks start and 10
            // allows the base check.
            if (SnowZoneManager.topLevelId < HotProjectDefined.szOpenNeedLevel)
            {
                return false;
            }

            return base.IsCheckCanStart();
        }
    }
}
