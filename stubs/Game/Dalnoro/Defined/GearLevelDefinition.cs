// Stand-in for the client's GearLevelDefinition: one definition row, with the fields the hot-fix reads.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class GearLevelDefinition
    {
        public object bgResource;
        public DateTime endTime;
        public uint id;
        public List<uint> kitsId = new List<uint>();
        public List<uint> kitsNum = new List<uint>();
        public string levelDes;
        public int mapId;
        public object maxRound;
        public string name;
        public string prizeId;
        public DateTime startTime;
    }
}
