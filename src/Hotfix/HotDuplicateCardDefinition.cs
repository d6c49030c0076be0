/*
 * Stores the buyTimes and itemUp columns of a DuplicateCardDefinition in passHotData, saving a
 * missing or empty column as "0". GetBuyTime parses buyTimes back into a uint.
 */
using Dalnoro.Defined;
using Qingame.Utils;

namespace Dalnoro.Hotfix
{
	[wxb.AutoInitAndRelease]
	[wxb.ReplaceType(typeof(DuplicateCardDefinition))]
	class HotDuplicateCardDefinition
	{
		[wxb.ReplaceFunction]
		static void ParseExtend(DuplicateCardDefinition source, BS2Info bS2Info, int[] node)
		{
			string result = string.Empty;

			bS2Info.TryGetValue(node, "buyTimes", out result);
			source.passHotData["buyTimes"] = string.IsNullOrEmpty(result) ? "0" : result;
			
			bS2Info.TryGetValue(node, "itemUp", out result);
			source.passHotData["itemUp"] = string.IsNullOrEmpty(result) ? "0" : result;	
		}

		public static uint GetBuyTime(DuplicateCardDefinition def)
		{
			// Returns 0 when passHotData is null. A definition that went through ParseExtend
			// always holds at least "0" here.
			if (def.passHotData != null)
			{ 
				string value = string.Empty;
				def.passHotData.TryGetValue("buyTimes", out value);

				return value.ToUInt32();
			}

			return 0;
		}
	}
}
