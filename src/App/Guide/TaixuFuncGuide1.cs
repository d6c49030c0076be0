/*
 * Taixu guide that overrides only passing: the base rule, build 1 above level 1, or any hero in
 * TaixuMirageManager.heroList.
 */
using Dalnoro;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using UnityEngine;
using Dalnoro.App.Award;
using Dalnoro.Hotfix;
using Dalnoro.App.TaixuMirage;

namespace Dalnoro.App.Guide
{
    public class TaixuFuncGuide1 : CommonFuncGuide
    {
        public TaixuFuncGuide1(uint id) : base(id)
        {
        }

        public override bool IsCanPass()
        {
            if (base.IsCanPass()) { return true; }
            TaixuMirageBuildInfo info = TaixuMirageManager.GetBuildInfoById(1);
            // Build 1 must be above level 1; level 1 alone does not pass.
            if (info != null && info.level > 1)
            {
                return true;
            }
            if (TaixuMirageManager.heroList.Count > 0)
            {
                return true;
            }
            return false;
        }
    }
}
