/*
 * Replaces ShopTypeDefinition.ParseExtend to copy the node's foldGroup and foldGroupName fields
 * into the definition's passHotData, and adds extension methods that read them back. GetFoldGroup
 * returns 0 when the key is missing or its text is not a valid unsigned integer. GetFoldGroupName
 * returns the localized text, or an empty string when the key is absent.
 */
using Qingame.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
namespace Dalnoro.Hotfix
{
	[wxb.AutoInitAndRelease]
	[wxb.ReplaceType(typeof(Dalnoro.Defined.ShopTypeDefinition))]
	public static class HotShopTypeDefinition
	{
		[wxb.ReplaceFunction]
		private static void ParseExtend(ShopTypeDefinition def, BS2Info bS2Info, int[] node)
		{
			string value = null;
			bS2Info.TryGetValue(node, "foldGroup", out value);
			def.passHotData["foldGroup"] = value;

			bS2Info.TryGetValue(node, "foldGroupName", out value);
			def.passHotData["foldGroupName"] = value;
		}
		public static uint GetFoldGroup(this ShopTypeDefinition def)
		{
			string value;
			uint result;
			if (def.passHotData.TryGetValue("foldGroup", out value)
				&& uint.TryParse(value, out result)) {
				return result;
			}
			return 0;
		}
		public static string GetFoldGroupName(this ShopTypeDefinition def)
		{
			string value;
			if (def.passHotData.TryGetValue("foldGroupName", out value))
			{
				return LangDefined.GetText(value);
			}
			return string.Empty;
		}
	}
}
