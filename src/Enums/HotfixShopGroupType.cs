/*
 * A single byte shop group code, Award = 3, exposed to Lua.
 */
using XLua;

namespace Dalnoro.Enums
{
    [LuaCallCSharp]
    public class HotfixShopGroupType
    {
        public const byte Award = 3;
    }
}
