// Stand-in for the client's FightSkillInfo: holds the fields the hot-fix reads.
using Dalnoro.App.Unit;
using System.Collections.Generic;

namespace Dalnoro.App.Fight
{
    public class FightSkillInfo
    {
        public bool isWaitStart;
        public List<object> meleeList = new List<object>();
        public List<BaseFightInfo> subList = new List<BaseFightInfo>();
        public FightUnitMobile unit;
    }
}
