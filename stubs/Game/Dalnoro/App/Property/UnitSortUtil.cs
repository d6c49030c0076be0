// Stand-in for the client's hero orderings: comparisons by level, rank, camp, id, uid, fight power and so on.
namespace Dalnoro.App.Property
{
    public static class UnitSortUtil
    {
        private static int Camp(HeroInfo h)
        {
            return h.definition != null ? h.definition.camp : 0;
        }

        private static int Rarity(HeroInfo h)
        {
            return h.definition != null ? h.definition.quality : 0;
        }

        public static int SortLevelUp(HeroInfo f, HeroInfo s)
        {
            return f.level.CompareTo(s.level);
        }

        public static int SortLevelDown(HeroInfo f, HeroInfo s)
        {
            return s.level.CompareTo(f.level);
        }

        public static int SortRankUp(HeroInfo f, HeroInfo s)
        {
            return f.rank.CompareTo(s.rank);
        }

        public static int SortRankDown(HeroInfo f, HeroInfo s)
        {
            return s.rank.CompareTo(f.rank);
        }

        public static int SortRarityUp(HeroInfo f, HeroInfo s)
        {
            return Rarity(f).CompareTo(Rarity(s));
        }

        public static int SortRarityDown(HeroInfo f, HeroInfo s)
        {
            return Rarity(s).CompareTo(Rarity(f));
        }

        public static int SortAdvancedUp(HeroInfo f, HeroInfo s)
        {
            return f.advanced.CompareTo(s.advanced);
        }

        public static int SortAdvancedDown(HeroInfo f, HeroInfo s)
        {
            return s.advanced.CompareTo(f.advanced);
        }

        public static int SortCampUp(HeroInfo f, HeroInfo s)
        {
            return Camp(f).CompareTo(Camp(s));
        }

        public static int SortUnitIdUp(HeroInfo f, HeroInfo s)
        {
            return f.unitId.CompareTo(s.unitId);
        }

        public static int SortUidDown(HeroInfo f, HeroInfo s)
        {
            return s.uid.CompareTo(f.uid);
        }

        private static int Chain(params int[] results)
        {
            foreach (int r in results)
            {
                if (r != 0)
                {
                    return r;
                }
            }
            return 0;
        }

        public static int HeroSort_Lv_Rank_Camp_Id_Uid(HeroInfo f, HeroInfo s)
        {
            return Chain(SortLevelDown(f, s), SortRankDown(f, s), SortCampUp(f, s), SortUnitIdUp(f, s), SortUidDown(f, s));
        }

        public static int HeroSort_Rank_Lv_Camp_Id_Uid(HeroInfo f, HeroInfo s)
        {
            return Chain(SortRankDown(f, s), SortLevelDown(f, s), SortCampUp(f, s), SortUnitIdUp(f, s), SortUidDown(f, s));
        }

        public static int HeroSort_Fight_Rank_Lv_Camp_Id_Uid(HeroInfo f, HeroInfo s)
        {
            return Chain(s.fightPower.CompareTo(f.fightPower), HeroSort_Rank_Lv_Camp_Id_Uid(f, s));
        }

        public static int RecyclingCenterSort(HeroInfo f, HeroInfo s)
        {
            return HeroSort_Rank_Lv_Camp_Id_Uid(f, s);
        }

        // Active heroes first, then by level, rank, camp, id and uid.
        public static int HeroActiveSort(HeroInfo f, HeroInfo s)
        {
            return Chain(s.isActive.CompareTo(f.isActive), HeroSort_Lv_Rank_Camp_Id_Uid(f, s));
        }
    }
}
