// Stand-in for the client's item and equipment orderings: kept to what the hot-fix uses.
using Dalnoro.App.Property;

public static class EquipSortUtil
{
    public static int ItemIdSortUp(ItemInfo a, ItemInfo b)
    {
        return a.itemId.CompareTo(b.itemId);
    }

    // Higher quality first, then by equipment id.
    public static int SortQualityIdSortDown(EquipInfo a, EquipInfo b)
    {
        int byQuality = b.quality.CompareTo(a.quality);
        return byQuality != 0 ? byQuality : a.equipId.CompareTo(b.equipId);
    }
}
