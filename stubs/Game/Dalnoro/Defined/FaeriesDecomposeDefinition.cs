// Stand-in for the client's FaeriesDecomposeDefinition: one row of its config table, as loaded.
using Dalnoro.Hotfix;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class FaeriesDecomposeDefinition : BaseGameHotfixBsDefineExtend
    {
        public uint provideExp;
        public uint[] backCostId = new uint[0];
        public uint[] backCostNum = new uint[0];
        public uint backRewardId;
        public uint[] returnId = new uint[0];
        public uint[] returnNum = new uint[0];
    }
}
