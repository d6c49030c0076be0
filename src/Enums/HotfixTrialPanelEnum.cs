/*
 * Trial panel codes as uint values 27 and 31 through 36, exposed to Lua as compile-time constants.
 */
using XLua;

namespace Dalnoro.Enums
{
	[LuaCallCSharp]
	public class HotfixTrialPanelEnum
	{
		public const uint SnowZone = 27;
		public const uint FairArena = 31;
		public const uint AncientWars = 32;
		public const uint Homeworld = 33;
		public const uint ThreeThrone = 34;
		public const uint HeroLegend = 35;
		public const uint OtherWorld = 36;
	}
}
