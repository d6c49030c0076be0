/*
 * Replaces DuplicateCardDefined.Initialize. After the hooked initialize runs, it sets cardInfo's
 * awardId to 0 and rebuilds the public static list of card definitions from the same config bytes.
 * Each node gives keepDay, freeTimes, awardId and index-paired arrays of item ids and drop ratios,
 * after which ParseExtend stores the extra columns. GetDefByAwardId searches that list in order.
 */
using System.Collections.Generic;
using Dalnoro.Defined;
using Qingame.Utils;

namespace Dalnoro.Hotfix
{
	[wxb.AutoInitAndRelease]
	[wxb.ReplaceType(typeof(DuplicateCardDefined))]
	public class HotDuplicateCardDefined
	{
		static wxb.Hotfix __Hotfix_Initialize;

		public static List<DuplicateCardDefinition> list = new List<DuplicateCardDefinition>();
		
		[wxb.ReplaceFunction]
		static void Initialize(DuplicateCardDefined source, byte[] bytes)
		{
			__Hotfix_Initialize.Invoke(source, bytes);
			source.cardInfo.awardId = 0u;
			// The list is static and emptied on each Initialize, so a second load replaces the
			// entries instead of adding to them.
			list.Clear();
			BS2Info bS2Info = ConfigUtil.ByteStreamToInfo2(bytes);
			for (int i = 0; i < bS2Info.nodeList.Count; i++)
			{
				DuplicateCardDefinition cardDefinition = new DuplicateCardDefinition();
				string data;
				int[] el = bS2Info.nodeList[i];
				bS2Info.TryGetValue(el, "keepDay", out data);
				cardDefinition.keepDay = data.ToLong();
				bS2Info.TryGetValue(el, "freeTimes", out data);
				cardDefinition.freeTimes = data.ToInt32();
				
				bS2Info.TryGetValue(el, "awardId", out data);
				cardDefinition.awardId = data.ToUInt32();
				
				bS2Info.TryGetValue(el, "addItems", out data);
				uint[] itemIds = data.ToUintArray();
				bS2Info.TryGetValue(el, "dropAddRatio", out data);
				float[] ratios = data.ToFloatArray();

				if (itemIds != null)
				{
					// addItems and dropAddRatio are paired by index: ids [101, 102] with ratios
					// [0.5, 0.2] give item 101 at 0.5 and item 102 at 0.2. The ratio array must be
					// present and at least as long as the id array.
					for (int j = 0; j < itemIds.Length; j++)
					{
						ItemRatioInfo ratioInfo = new ItemRatioInfo();
						ratioInfo.propertyType = (int)PropertyRawType.item;
						ratioInfo.itemId = itemIds[j];
						ratioInfo.ratio = ratios[j];
						cardDefinition.itemRatio.Add(ratioInfo);
					}
				}

				cardDefinition.ParseExtend(bS2Info, el);
				
				list.Add(cardDefinition);
			}
		}

		public static DuplicateCardDefinition GetDefByAwardId(uint awardId)
		{
			// An awardId of 0 returns null at once and never matches a card; otherwise the first
			// card with that id is returned.
			if (awardId > 0)
			{
				for (int i = 0; i < list.Count; i++)
				{
					if (list[i].awardId == awardId)
					{
						return list[i];
					}
				}
			}
			return null;
		}
	}
}
