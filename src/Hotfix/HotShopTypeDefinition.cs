using Qingame.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
namespace Dalnoro.Hotfix
{
	/// <summary>
	/// Reads extra shop type fields into passHotData and exposes them through extension methods.
	/// </summary>
	[wxb.AutoInitAndRelease]
	[wxb.ReplaceType(typeof(Dalnoro.Defined.ShopTypeDefinition))]
	public static class HotShopTypeDefinition
	{
		[wxb.ReplaceFunction]
		private static void ParseExtend(ShopTypeDefinition def, BS2Info bS2Info, int[] node)
		{
			// A missing key is stored as null, which the getters below treat as absent.
			string val = null;
			bS2Info.TryGetValue(node, "foldGroup", out val);
			def.passHotData["foldGroup"] = val;

			bS2Info.TryGetValue(node, "foldGroupName", out val);
			def.passHotData["foldGroupName"] = val;
		}
		public static uint GetFoldGroup(this ShopTypeDefinition def)
		{
			string val;
			uint result;
			// Returns 0 when the key is absent or the value does not parse as a uint.
			if (def.passHotData.TryGetValue("foldGroup", out val)
				&& uint.TryParse(val, out result)) {
				return result;
			}
			return 0;
		}
		public static string GetFoldGroupName(this ShopTypeDefinition def)
		{
			string val;
			if (def.passHotData.TryGetValue("foldGroupName", out val))
			{
				return LangDefined.GetText(val);
			}
			return string.Empty;
		}
	}
}
