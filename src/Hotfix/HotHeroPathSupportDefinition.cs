/*
 * Copies an optional "icon" value from the parsed node into the definition's passHotData; when it
 * is absent, any existing entry is left as it is.
 */
using Qingame.Utils;
using Dalnoro.Defined;
using wxb;


namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease]
	[ReplaceType(typeof(HeroPathSupportDefinition))]
	internal class HotHeroPathSupportDefinition
	{
		[ReplaceFunction]
		public static void ParseExtend(HeroPathSupportDefinition def, BS2Info bS2Info, int[] node)
		{
			if (bS2Info.TryGetValue(node, "icon", out var value))
			{
				def.passHotData["icon"] = value;
			}
		}
	}
}
