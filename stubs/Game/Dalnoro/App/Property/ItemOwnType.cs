// Stand-in for the client's ItemOwnType enum: the kinds of owned object the hot-fix names.

namespace Dalnoro.App.Property
{
    public enum ItemOwnType
    {
        Equip
    }
}
