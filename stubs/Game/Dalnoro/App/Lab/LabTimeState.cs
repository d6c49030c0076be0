// Stand-in for the client's LabTimeState: a lab task's state.

namespace Dalnoro.App.Lab
{
    public static class LabTimeState
    {
        public const byte NEW = 0;
        public const byte COMPLETE = 2;
    }
}
