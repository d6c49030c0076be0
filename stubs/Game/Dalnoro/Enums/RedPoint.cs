// Stand-in for the client's RedPoint enum: the red-dot kinds; the members the hot-fix names.

namespace Dalnoro.Enums
{
    public enum RedPoint
    {
        NewLead
    }
}
