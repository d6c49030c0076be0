// Stand-in for the client's collection helpers: kept to what the hot-fix uses.
using System.Collections.Generic;

public static class ArrayUtil
{
    // Removes repeated values in place, keeping each first one.
    public static List<T> Distinct<T>(List<T> list)
    {
        HashSet<T> seen = new HashSet<T>();
        list.RemoveAll(item => !seen.Add(item));
        return list;
    }
}
