// Stand-in for the client's CrossThroneState: the stages of a cross-server throne, as the throne handler's state numbers.

namespace Dalnoro.App.ThroneNew
{
    public static class CrossThroneState
    {
        public const int FightState = 3;
        public const int WinState = 4;
        public const int End = 5;
    }
}
