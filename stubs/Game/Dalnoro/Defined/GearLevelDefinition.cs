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
        public uint[] kitsId = new uint[0];
        public uint[] kitsNum = new uint[0];
        public string levelDes;
        public int mapId;
        public object maxRound;
        public string name;
        public string prizeId;
        public DateTime startTime;
    }
}
