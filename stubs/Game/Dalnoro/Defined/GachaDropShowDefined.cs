// Stand-in for the client's GachaDropShowDefined: the drop-rate display table, by drop group.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class GachaDropShowDefined
    {
        private static readonly GachaDropShowDefined _instance = new GachaDropShowDefined();

        public List<GachaDropShowDefinition> list = new List<GachaDropShowDefinition>();

        public static GachaDropShowDefined GetInstance()
        {
            return _instance;
        }

        public GachaDropShowDefinition GetDef(uint group)
        {
            return list.Find(p => p.group == group);
        }
    }
}
