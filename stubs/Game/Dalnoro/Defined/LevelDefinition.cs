// Stand-in for the client's LevelDefinition: one definition row, with the fields the hot-fix reads.
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class LevelDefinition : DuplicateLevelDefinition
    {
        public int bgPreview;
        public uint bossId;
        public static LevelDefinition Create(uint sectionId, byte difficulty, BS2Info info, int[] node)
        {
            LevelDefinition def = DefinitionColumns.Read(new LevelDefinition(), info, node);
            def.sectionId = sectionId;
            def.difficulty = difficulty;
            return def;
        }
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
