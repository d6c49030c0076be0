/*
 * Holds three parallel arrays that map a hero rank to the item id and the item count used for a
 * hero fallback. Both lookups scan the rank keys in order and read the other array at the matching
 * index.
 */
using UnityEngine;

namespace Dalnoro.Hotfix
{
    public class HeroFallBackCost
    {
        public uint[] itemIdArray;
        public uint[] heroFallbackItemCountArray;
        public uint[] heroRankKey;

        public HeroFallBackCost(uint[] itemIds, uint[] itemCounts, uint[] ranks)
        {
            // Null or unequal-length arrays are only logged as an error, and the arrays are still
            // stored afterwards.
            if (itemIds == null || itemCounts == null || ranks == null || itemIds.Length != itemCounts.Length || itemCounts.Length != ranks.Length)
            {
                Debug.LogError("英雄回退消耗数据没有一一对应");
            }

            itemIdArray = itemIds;
            heroFallbackItemCountArray = itemCounts;
            heroRankKey = ranks;
        }

        /// <summary>
        /// Returns the item id at the first index whose rank key equals rank, cast to int, or -1
        /// when no key matches.
        /// </summary>
        public int GetCostItemId(uint rank)
        {
            for (int i = 0; i < heroRankKey.Length; i++)
            {
                if (heroRankKey[i] == rank)
                {
                    return (int)itemIdArray[i];
                }
            }
            return -1;
        }

        /// <summary>
        /// Uses the same first-match scan as GetCostItemId but reads the count array, returning -1
        /// when the rank is absent.
        /// </summary>
        public int GetCostItemCount(uint rank)
        {
            for (int i = 0; i < heroRankKey.Length; i++)
            {
                if (heroRankKey[i] == rank)
                {
                    return (int)heroFallbackItemCountArray[i];
                }
            }
            return -1;
        }
    }
}
