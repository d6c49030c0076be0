// Stand-in for the client's MsgBoxShowMode enum: the ways a message box shows; the members the hot-fix names.

namespace Dalnoro.Enums
{
    public enum MsgBoxShowMode
    {
        NoShowJump
    }
}
