// Stand-in for the client's LabTask: a lab task's state.

namespace Dalnoro.Enums
{
    public static class LabTask
    {
        public const byte NORMAL = 0;
    }
}
