// Stand-in for the client's DisplayGetType: the kinds of thing an award shows.

namespace Dalnoro.Enums
{
    public enum DisplayGetType
    {
        ITEM = 1,
        EQUIP = 2,
    }
}
