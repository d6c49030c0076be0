// Stand-in for the client's ArenaRobotDefinition: one row of its config table, as loaded.
using Dalnoro.Hotfix;
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ArenaRobotDefinition : BaseGameHotfixBsDefineExtend
    {
        public uint id;
        public uint[] unitList = new uint[0];
        public string name;
        public byte[] heroRank = new byte[0];
        public uint[] heroLevel = new uint[0];
        public byte[] heroAdvanced = new byte[0];
        public uint headImgId;
        public uint level;

        public override void ParseExtend(BS2Info bS2Info, int[] node)
        {
            base.ParseExtend(bS2Info, node);
        }
    }
}
