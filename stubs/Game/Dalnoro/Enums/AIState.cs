// Stand-in for the client's AIState: the states of a fight unit.

namespace Dalnoro.Enums
{
    public enum AIState
    {
        Idle = 0,
        AttackedIdle = 1,
    }
}
