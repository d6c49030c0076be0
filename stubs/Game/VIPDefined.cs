// Stand-in for the client's VIP definitions: the levels it was given and which level opens a function.
// Its config file name (Table) appears nowhere in src: the stand-in's own.
using System.Collections.Generic;
using Dalnoro.App.User;

public class VIPDefined
{
    public const string Table = "vip";

    private static VIPDefined _instance;

    public readonly List<VIPDefinition> list = new List<VIPDefinition>();
    // Function name -> VIP level that opens it.
    public readonly Dictionary<string, byte> funcOpenLevels = new Dictionary<string, byte>();

    public static VIPDefined GetInstance()
    {
        return _instance ?? (_instance = new VIPDefined());
    }

    public byte maxVipLevel
    {
        get
        {
            byte max = 0;
            foreach (VIPDefinition def in list)
            {
                if (def.level > max)
                {
                    max = def.level;
                }
            }
            return max;
        }
    }

    // VIP level -> per-field counts (e.g. "friendMaxNum").
    public readonly Dictionary<byte, Dictionary<string, int>> fieldTimes = new Dictionary<byte, Dictionary<string, int>>();

    public bool IsFullLevel(byte level)
    {
        return level >= maxVipLevel;
    }

    public int GetVipTimesByField(string field, byte level)
    {
        Dictionary<string, int> fields;
        int times;
        return fieldTimes.TryGetValue(level, out fields) && fields.TryGetValue(field, out times) ? times : 0;
    }

    public VIPDefinition GetVIPDefinition(byte level)
    {
        return list.Find(d => d.level == level);
    }

    public byte GetFuncOpenVipLevel(string func)
    {
        byte level;
        return funcOpenLevels.TryGetValue(func, out level) ? level : (byte)0;
    }
}
