/*
 * Replaces the recycling-centre hero ordering with a chain of comparisons, each consulted only
 * when all earlier ones tie: advanced, rank, level, camp, rarity and unit id, then uid in
 * descending order.
 */
using Dalnoro.App.Property;

namespace Dalnoro.Hotfix
{
    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(UnitSortUtil))]
    public class HotUnitSortUtil
    {
        #region 本地排序
        [wxb.ReplaceFunction]
		public static int RecyclingCenterSort(HeroInfo f, HeroInfo s)
		{
			// The first non-zero result wins. Example: equal advanced state but different rank
			// returns the rank comparison and skips every later step.
			int ret = UnitSortUtil.SortAdvancedUp(f,s);
			if (ret == 0)
			{
				ret = UnitSortUtil.SortRankUp(f,s);
			}

			if (ret == 0)
			{
				ret = UnitSortUtil.SortLevelUp(f,s);
			}

			if (ret == 0)
			{
				ret = UnitSortUtil.SortCampUp(f, s);
			}

			if (ret == 0)
			{
				ret = UnitSortUtil.SortRarityUp(f,s);
			}

			if (ret == 0)
			{
				ret = UnitSortUtil.SortUnitIdUp(f,s);
			}

			if (ret == 0)
			{
				ret = UnitSortUtil.SortUidDown(f,s);
			}

			return ret;
		}
        #endregion
    }
}
