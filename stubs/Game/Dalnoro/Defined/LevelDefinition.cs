// Stand-in for the client's LevelDefinition: one definition row, with the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class LevelDefinition
    {
        public int bgPreview;
        public int bossId;
        public static LevelDefinition Create(uint p0, byte p1, object p2, object p3)
        { return default; }
        public byte difficulty;
        public string drops;
        public int dropTime;
        public object exList;
        public string firstDrops;
        public uint id;
        public List<object> income = new List<object>();
        public bool isBoss;
        public string name;
        public object openLevel;
        public byte sectionId;
        public string sectionName;
        public List<WaveDefinition> waveList = new List<WaveDefinition>();
        public byte levelId;
    }
}
