// Stand-in for the client's AppFightMode enum: the fight modes the hot-fix names.

namespace Dalnoro.App.Fight
{
    public enum AppFightMode
    {
        PeakDuel
    }
}
