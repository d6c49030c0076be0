/*
 * Consecutive byte codes 14 through 19 for property kinds, exposed to Lua as compile-time
 * constants.
 */
using XLua;

namespace Dalnoro.Enums
{
    [LuaCallCSharp]
    public class HotfixPropertyType
    {
        public const byte Robot = 14;
        public const byte NewSkin = 15;
        public const byte Furniture = 16;
        public const byte Fetter = 17;
        public const byte Faeries = 18;
        public const byte PetSkin = 19;
    }
}
