/*
 * Reads an optional headBorder column from a robot's config node into passHotData. GetHeadBorder
 * converts that stored string to a numeric id and returns 0 for a null definition.
 */
using Qingame.Utils;
using Dalnoro.Defined;
using wxb;

namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease]
	[ReplaceType(typeof(ArenaRobotDefinition))]
	class HotArenaRobotDefinition
    {
		[ReplaceFunction]
		static void ParseExtend(ArenaRobotDefinition def, BS2Info bS2Info, int[] node)
		{
			string headBorder;
			bS2Info.TryGetValue(node, "headBorder", out headBorder);
			// The entry is written with whatever TryGetValue produced, so every parsed robot gets
			// a headBorder key.
			def.passHotData["headBorder"] = headBorder;
		}
	}

	public static class HotArenaRobotDefinitionEx
	{
		public static uint GetHeadBorder(this ArenaRobotDefinition def)
		{
			if (def == null)
			{
				return 0;
			}
			string headBorder;
			def.passHotData.TryGetValue("headBorder", out headBorder);
			return headBorder.ToUInt32();
		}
	}
}
