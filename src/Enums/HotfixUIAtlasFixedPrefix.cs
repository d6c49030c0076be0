/*
 * Reassignable static string fields readable from Lua, each holding one fixed atlas name.
 */
using XLua;

namespace Dalnoro.Enums
{
	[LuaCallCSharp]
	public class HotfixUIAtlasFixedPrefix
	{
		public static string PlayerHeadIconLeader = "fight_14";
		public static string EquipRank = "ico_herostar_0001";
		public static string ArtifactRank = "ico_herostar_0002";
	}
}
