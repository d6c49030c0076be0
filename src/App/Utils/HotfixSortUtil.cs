using System.Collections.Generic;

namespace Dalnoro.App.Utils
{
    /// <summary>
    /// Sorts in place on the last N keys of each entry (HotfixSortUtil1 on parameter5, HotfixSortUtil2
    /// on parameter4 then parameter5, HotfixSortUtil5 on parameter1 to parameter5). Bit k of
    /// ascendFlag makes the k-th key from the last (bit 0: parameter5) ascending; a clear bit makes it
    /// descending. Entries equal on every key keep their order.
    /// </summary>
    public static class HotfixSortUtil
    {
        public static void HotfixSortUtil1(this List<HotfixSortUtilInfo> list, int ascendFlag)
        {
            Sort(list, 1, ascendFlag);
        }

        public static void HotfixSortUtil2(this List<HotfixSortUtilInfo> list, int ascendFlag)
        {
            Sort(list, 2, ascendFlag);
        }

        public static void HotfixSortUtil5(this List<HotfixSortUtilInfo> list, int ascendFlag)
        {
            Sort(list, 5, ascendFlag);
        }

        private static void Sort(List<HotfixSortUtilInfo> list, int keys, int ascendFlag)
        {
            // Insertion sort: stable, and the lists here are short.
            for (int i = 1; i < list.Count; i++)
            {
                HotfixSortUtilInfo item = list[i];
                int j = i - 1;
                while (j >= 0 && Compare(list[j], item, keys, ascendFlag) > 0)
                {
                    list[j + 1] = list[j];
                    j--;
                }
                list[j + 1] = item;
            }
        }

        private static int Compare(HotfixSortUtilInfo a, HotfixSortUtilInfo b, int keys, int ascendFlag)
        {
            for (int k = keys - 1; k >= 0; k--)
            {
                int result = Key(a, k).CompareTo(Key(b, k));
                if (result != 0)
                {
                    return (ascendFlag & (1 << k)) != 0 ? result : -result;
                }
            }
            return 0;
        }

        // k-th key from the last: 0 is parameter5, 4 is parameter1.
        private static long Key(HotfixSortUtilInfo info, int k)
        {
            switch (k)
            {
                case 0: return info.parameter5;
                case 1: return info.parameter4;
                case 2: return info.parameter3;
                case 3: return info.parameter2;
                default: return info.parameter1;
            }
        }
    }
}
