// Stand-in for the client's PropertyType: named constants.

namespace Dalnoro.Enums
{
    public static class PropertyType
    {
        public const int DIAMOND = 1;
        public const int Equipment = 2;
        public const int Item = 3;
        public const int Material = 4;
        public const int Part4 = 5;
        public const int Magic = 100;
        public static byte ParsePropertyTypeToItemId(byte p0)
        { return default; }
        public const int CURRENCY = 1000;
    }
}
