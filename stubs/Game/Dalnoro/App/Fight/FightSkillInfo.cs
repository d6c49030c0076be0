// Stand-in for the client's FightSkillInfo: a skill step of a fight's log (its steps are in subList); holds the fields the
// hot-fix reads.
using Dalnoro.App.Unit;
using System.Collections.Generic;

namespace Dalnoro.App.Fight
{
    public class FightSkillInfo : BaseFightInfo
    {
        public bool isWaitStart;
        public List<object> meleeList = new List<object>();
        public FightUnitMobile unit;
    }
}
