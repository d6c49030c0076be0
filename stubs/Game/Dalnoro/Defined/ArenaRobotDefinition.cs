// Stand-in for the client's ArenaRobotDefinition: one row of its config table, as loaded.
using Dalnoro.Hotfix;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class ArenaRobotDefinition : BaseGameHotfixBsDefineExtend
    {
        public List<uint> unitList = new List<uint>();
        public string name;
        public List<uint> heroRank = new List<uint>();
        public List<uint> heroLevel = new List<uint>();
        public List<uint> heroAdvanced = new List<uint>();
        public uint headImgId;
        public uint level;

        public override void ParseExtend(BS2Info bS2Info, int[] node)
        {
            base.ParseExtend(bS2Info, node);
        }
    }
}
