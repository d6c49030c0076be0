/*
 * Byte shop-type codes 12, 13 and 15 through 21, exposed to Lua.
 */
using XLua;

namespace Dalnoro.Enums
{
	[LuaCallCSharp]
	public class HotfixShopType
	{
		/// <summary>
		/// These are static fields, not const or readonly, so any code can reassign them at run
		/// time.
		/// </summary>
		public static byte SnowZone = 12;
		public static byte Invitation = 13;
		public static byte HomeworldFurniture = 15;
		public static byte SandGreen = 16;
		public static byte ThreeThrone = 17;
		public static byte Fetter = 18;
		public static byte Gear = 19;
		public static byte Gear2 = 20;
		public static byte OtherWorld = 21;


	}
}
