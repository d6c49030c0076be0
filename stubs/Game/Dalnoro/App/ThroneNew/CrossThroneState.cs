// Stand-in for the client's CrossThroneState: the stages of a cross-server throne, as the throne handler's state numbers.

namespace Dalnoro.App.ThroneNew
{
    public static class CrossThroneState
    {
        public const int FightState = 1;
        public const int WinState = 2;
        public const int End = 3;
    }
}
