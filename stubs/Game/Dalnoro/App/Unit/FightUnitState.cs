// Stand-in for the client's current AI state of a fight unit: which state it is in.
using Dalnoro.Enums;

namespace Dalnoro.App.Unit
{
    public class FightUnitState
    {
        public AIState stateType;
    }
}
