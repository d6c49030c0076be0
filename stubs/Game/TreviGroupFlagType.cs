// Stand-in for the client's fountain flag names: kept to what the hot-fix uses.
using System.Collections.Generic;

public static class TreviGroupFlagType
{
    public static readonly Dictionary<uint, string> names = new Dictionary<uint, string>();

    public static string GetName(uint flag)
    {
        string name;
        return names.TryGetValue(flag, out name) ? name : flag.ToString();
    }
}
