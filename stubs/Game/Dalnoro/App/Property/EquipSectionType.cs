// Stand-in for the client's EquipSectionType constants: the item sections the hot-fix names (src compares them with ItemDefinition.section, a uint).

namespace Dalnoro.App.Property
{
    public static class EquipSectionType
    {
        public const uint Ring = 1;
    }
}
