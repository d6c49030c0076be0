/*
 * Taixu fight guide that may start only while TaixuMirageManager.isGuide is set. It is passed by
 * the base rule or once taixuGuideAwardId has been granted at least once.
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
    public class TaixuFightFuncGuide : CommonFuncGuide
    {
        public TaixuFightFuncGuide(uint id) : base(id)
        {
        }

        public override bool IsCanPass()
        {
            if (base.IsCanPass()) { return true; }
            // A grant count above zero passes the guide; 0 keeps it pending.
            if (AwardManager.GetTimes(HotProjectDefined.taixuGuideAwardId) > 0)
            {
                return true;
            }
            return false;
        }

        public override bool IsCheckCanStart()
        {
            //上阵不引导
            if (!TaixuMirageManager.isGuide)
            {
                return false;
            }

            return base.IsCheckCanStart();
        }
    }
}
