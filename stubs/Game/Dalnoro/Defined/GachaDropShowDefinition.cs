// Stand-in for the client's GachaDropShowDefinition: the drop rates shown for one gacha drop group.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class GachaDropShowDefinition
    {
        public uint group;
        public List<GachaDropShowSubDefinition> unitRatioList = new List<GachaDropShowSubDefinition>();
    }
}
