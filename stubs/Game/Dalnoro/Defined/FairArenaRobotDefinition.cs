// Stand-in for the client's FairArenaRobotDefinition: one row of its config table, as loaded.
using Dalnoro.Hotfix;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class FairArenaRobotDefinition : BaseGameHotfixBsDefineExtend
    {
        public string name;
        public List<uint> advanced = new List<uint>();
        public List<uint> heroLevel = new List<uint>();
        public List<uint> rank = new List<uint>();
        public List<uint> unitList = new List<uint>();
        public uint headBorder;
        public uint headImg;
        public uint level;
    }
}
