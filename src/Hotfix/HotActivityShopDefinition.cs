/*
 * Copies ten optional string fields of an ActivityShopDefinition node into passHotData under the
 * same key names, leaving absent keys unset, and provides readers for three of them. GetShowGroup
 * and GetChoseGroup parse their value as an int, with 0 when it is missing. GetBatchBuy is true
 * only for the exact string "1". ShowGroup drives the divider lines in
 * HotActivityLimitSellPanel.RefreshList.
 */
using wxb;
using Dalnoro.Defined;
using Qingame.Utils;


namespace Dalnoro.Hotfix
{
[AutoInitAndRelease]
[ReplaceType(typeof(ActivityShopDefinition))]
public class HotActivityShopDefinition
{
	[ReplaceFunction]
	public static void ParseExtend(ActivityShopDefinition source, BS2Info bS2Info, int[] node)
	{
		if(bS2Info.TryGetValue(node, "RebateDes", out string value))
		{
			source.passHotData["RebateDes"] = value;
		}
		// One value variable is reused for every lookup, but each write happens only on a hit, so
		// an earlier key's value is never stored under a later key.
		if (bS2Info.TryGetValue(node, "isCustom", out value))
		{
			source.passHotData["isCustom"] = value;
		}
		if(bS2Info.TryGetValue(node, "ShowGroup", out value))
		{
			source.passHotData["ShowGroup"] = value;
		}
		if (bS2Info.TryGetValue(node, "batch", out value))
		{
			source.passHotData["batch"] = value;
		}
		if (bS2Info.TryGetValue(node, "vipLimitShow", out value))
		{
			source.passHotData["vipLimitShow"] = value;
		}
		if (bS2Info.TryGetValue(node, "group", out value))
		{
			source.passHotData["group"] = value;
		}

		if (bS2Info.TryGetValue(node, "exGetType", out value))
		{
			source.passHotData["exGetType"] = value;
		}

		if (bS2Info.TryGetValue(node, "exGetId", out value))
		{
			source.passHotData["exGetId"] = value;
		}

		if (bS2Info.TryGetValue(node, "exGetNum", out value))
		{
			source.passHotData["exGetNum"] = value;
		}

		if (bS2Info.TryGetValue(node, "choseGroup", out value))
		{
			source.passHotData["choseGroup"] = value;
		}
	}

	public static int GetShowGroup(ActivityShopDefinition source)
    {
		if (source.passHotData.TryGetValue("ShowGroup", out var value))
			return value.ToInt32();
		return 0;
	}

	public static bool GetBatchBuy(ActivityShopDefinition source)
	{
		if (source.passHotData.TryGetValue("batch", out var value))
		{
			// Any other text, such as "true" or "2", counts as false.
			return value == "1";
		}
		else
		{
			return false;
		}
	}

	public static int GetChoseGroup(ActivityShopDefinition source)
	{
		if (source.passHotData.TryGetValue("choseGroup", out var value))
			return value.ToInt32();
		return 0;
	}
}
}
