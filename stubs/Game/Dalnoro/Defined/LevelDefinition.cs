// Stand-in for the client's LevelDefinition: one definition row, with the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class LevelDefinition : DuplicateLevelDefinition
    {
        public int bgPreview;
        public uint bossId;
        public static LevelDefinition Create(uint p0, byte p1, object p2, object p3)
        { return default; }
        public byte difficulty;
        public string drops;
        public int dropTime;
        public ActivityItemList exList;
        public string firstDrops;
        public uint id;
        public List<AwardInfoDefinition> income = new List<AwardInfoDefinition>();
        public bool isBoss;
        public string name;
        public uint openLevel;
        public uint sectionId;
        public string sectionName;
        public WaveDefinition[] waveList = new WaveDefinition[0];
        public byte levelId;
    }
}
