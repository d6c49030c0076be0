// Stand-in for the client's FightSkillShowState: holds the fields the hot-fix reads.
// Left empty: Invoke (a fight unit's skill-show animation: a fight's units on screen).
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
