// Stand-in for the client's FightSkillShowState: holds the fields the hot-fix reads.
using Dalnoro.App.Unit;

namespace Dalnoro.App
{
    public class FightSkillShowState
    {
        public void Invoke(FightBaseStateInfo info)
        { }
        private FightUnitMobile _owner;
    }
}
