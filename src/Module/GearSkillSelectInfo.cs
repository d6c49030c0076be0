/*
 * Carries a GearTeamInfo plus an optional callback that receives a chosen GearSkillDefinition;
 * dispatching does nothing while no callback is set.
 */
using System;
using Dalnoro.App.Gear;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module {
    public class GearSkillSelectInfo {
        public GearTeamInfo info;

        public Action<GearSkillDefinition> callBlack;
        public void DispathCallBlack(GearSkillDefinition def) {
            if (callBlack!=null) {
                callBlack(def);
            }
        }
    }
}
