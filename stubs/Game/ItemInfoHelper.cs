// Stand-in for the client's item-count helpers on dictionaries of awards or counts keyed by item id: kept to what the hot-fix uses.
using System.Collections.Generic;
using Dalnoro.Defined;

public static class ItemInfoHelper
{
    public static long GetCount(this Dictionary<uint, AwardInfoDefinition> dict, uint id)
    {
        AwardInfoDefinition info;
        return dict.TryGetValue(id, out info) && info != null ? info.count : 0;
    }

    public static void AddCount(this Dictionary<uint, AwardInfoDefinition> dict, uint id, long count)
    {
        AwardInfoDefinition info;
        if (!dict.TryGetValue(id, out info) || info == null)
        {
            info = new AwardInfoDefinition { id = id };
            dict[id] = info;
        }
        info.count += (int)count;
    }

    public static void AddItemCount(Dictionary<uint, long> dict, uint id, uint count)
    {
        long old;
        dict.TryGetValue(id, out old);
        dict[id] = old + count;
    }
}
