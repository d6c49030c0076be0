// Stand-in for the client's class GachaDropShowSubDefinition: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class GachaDropShowSubDefinition
    {
        public uint param;
        public string ratio;
        public int type;
    }
}
