// Stand-in for the client's AncientWarsDefinition: one row of its config table, as loaded.
using Dalnoro.Hotfix;

using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class AncientWarsDefinition : BaseGameHotfixBsDefineExtend
    {
        public uint type;
        public uint prizeId;
        public uint param1;
        public uint param2;
        public string areaName;
        public List<int> repressCamp;
        public uint id;
        public uint repressEffect;
        public uint param3;
    }
}
