/*
 * Snow zone guide that may start only while SnowZoneManager.heroList is empty, then follows the
 * base rules.
 */
using Dalnoro;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using UnityEngine;
using Dalnoro.App.SnowZone;

namespace Dalnoro.App.Guide
{
    public class SnowZoneFuncGuide : CommonFuncGuide
    {
        public SnowZoneFuncGuide(uint id) : base(id)
        {
        }

        public override bool IsCheckCanStart()
        {
            if (SnowZoneManager.heroList.Count > 0)
            {
                return false;
            }
            return base.IsCheckCanStart();
        }
    }
}
