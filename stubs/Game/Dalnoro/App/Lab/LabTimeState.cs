// Stand-in for the client's LabTimeState: a lab task's state.

namespace Dalnoro.App.Lab
{
    public static class LabTimeState
    {
        public const byte NEW = 0;
        // Under way: the stand-in's number, between NEW and COMPLETE (the client's appears nowhere in src).
        public const byte DOING = 1;
        public const byte COMPLETE = 2;
    }
}
