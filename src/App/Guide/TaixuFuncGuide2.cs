/*
 * Taixu guide whose pass check depends on its own id. Guide ids 539, 540 and 541 select builds 3,
 * 4 and 5; any other id uses build 3.
 */
using Dalnoro;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using UnityEngine;
using Dalnoro.Mount;
using Dalnoro.Hotfix;
using Dalnoro.App.TaixuMirage;

namespace Dalnoro.App.Guide
{
    public class TaixuFuncGuide2 : CommonFuncGuide
    {
        public TaixuFuncGuide2(uint id) : base(id)
        {
        }

        public override bool IsCanPass()
        {
            if (base.IsCanPass()) { return true; }
            uint buildId = 3;
            if (539 == base.id)
            {
                buildId = 3;
            }
            else if (540 == base.id)
            {
                buildId = 4;
            }
            else if (541 == base.id)
            {
                buildId = 5;
            }
            TaixuMirageBuildInfo info = TaixuMirageManager.GetBuildInfoById(buildId);
            // The guide passes once the selected build exists at level 1 or higher, or when the
            // base check already passed.
            if (info != null && info.level > 0)
            {
                return true;
            }
            return false;
        }
    }
}
