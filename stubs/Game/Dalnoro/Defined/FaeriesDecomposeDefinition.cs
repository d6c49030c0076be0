// Stand-in for the client's FaeriesDecomposeDefinition: one row of its config table, as loaded.
using Dalnoro.Hotfix;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class FaeriesDecomposeDefinition : BaseGameHotfixBsDefineExtend
    {
        public uint provideExp;
        public List<uint> backCostId = new List<uint>();
        public List<uint> backCostNum = new List<uint>();
        public uint backRewardId;
        public List<uint> returnId = new List<uint>();
        public List<uint> returnNum = new List<uint>();
    }
}
