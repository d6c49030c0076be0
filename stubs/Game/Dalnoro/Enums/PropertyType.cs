// Stand-in for the client's PropertyType: named constants, and the item each property type stands for.
using System.Collections.Generic;

namespace Dalnoro.Enums
{
    public static class PropertyType
    {
        public const int DIAMOND = 1;
        public const int Equipment = 2;
        public const int Item = 3;
        public const int Material = 4;
        public const int Part4 = 5;
        // A fetter and a pet skin: the numbers src's HotfixPropertyType gives them.
        public const int Fetter = 17;
        public const int PetSkin = 19;
        public const int Magic = 100;
        public const int CURRENCY = 1000;

        // The client's table of the item each property type stands for (src shows none): the host or a test fills it.
        public static readonly Dictionary<byte, byte> itemIds = new Dictionary<byte, byte>();

        public static byte ParsePropertyTypeToItemId(byte type)
        {
            byte itemId;
            return itemIds.TryGetValue(type, out itemId) ? itemId : (byte)0;
        }
    }
}
