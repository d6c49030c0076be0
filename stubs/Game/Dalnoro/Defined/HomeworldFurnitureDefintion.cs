// Stand-in for the client's HomeworldFurnitureDefintion: one row of its config table, as loaded.
using Dalnoro.Hotfix;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class HomeworldFurnitureDefintion : BaseGameHotfixBsDefineExtend
    {
        public byte type;
        public List<HomeworldFurnitureLevelDefinton> levelDefs = new List<HomeworldFurnitureLevelDefinton>();
        public byte quality;
        public uint suit;
        public string name;
        public uint id;
        public uint maxLevel;
        public bool isMergeUp;
        public byte qualityBorder;
    }
}
