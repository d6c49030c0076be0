// Stand-in for the client's COMMON_ICON_SLOT: icon slot styles.

namespace Dalnoro.Enums
{
    public enum COMMON_ICON_SLOT : byte
    {
        DEFAULT = 0,
    }
}
