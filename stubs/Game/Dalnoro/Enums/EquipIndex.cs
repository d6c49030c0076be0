// Stand-in for the client's EquipIndex: named constants.

namespace Dalnoro.Enums
{
    public static class EquipIndex
    {
        public const int Magic = 1;
    }
}
