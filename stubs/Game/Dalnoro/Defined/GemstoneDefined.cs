// Stand-in for the client's GemstoneDefined: a definition table; holds the rows the client loads into it.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class GemstoneDefined
    {
        private static GemstoneDefined _instance;

        public static GemstoneDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new GemstoneDefined();
            }
            return _instance;
        }
        public GemstoneDefinition GetGemstoneDefinition(uint p0, long p1 = default)
        { return default; }
        public GemstoneGroupDefinition GetGemstoneGroupDefinition(uint p0)
        { return default; }
        public readonly List<GemstoneGroupDefinition> groupList = new List<GemstoneGroupDefinition>();

        public List<GemstoneGroupDefinition> GetGemstoneGroupDefList(byte group)
        {
            return groupList.FindAll(p => p.group == group);
        }
        public byte GetGemstoneMax(uint p0)
        { return default; }
        public GemstoneQualityDefinition GetGemstoneQualityDefinition(uint p0, long p1)
        { return default; }
        public List<GemstoneQualityDefinition> GetGemstoneQualityDefList(byte p0)
        { return default; }
        public bool IsQuality(byte p0)
        { return default; }
    }
}
