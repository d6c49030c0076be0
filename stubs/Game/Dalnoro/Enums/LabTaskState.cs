// Stand-in for the client's LabTaskState: a lab task's state.

namespace Dalnoro.Enums
{
    public static class LabTaskState
    {
        public const byte HAS_MATCH = 1;
    }
}
