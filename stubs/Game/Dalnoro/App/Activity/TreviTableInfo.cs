// Stand-in for the client's TreviTableInfo: one fountain turntable, its definition and its grid rows.
using System.Collections.Generic;
using Dalnoro.Enums;

namespace Dalnoro.App.Activity
{
    public class TreviTableInfo
    {
        public TreviTableDefinition definition;
        public List<TreviGroupDefinition> gridDefList = new List<TreviGroupDefinition>();

        public class TreviTableDefinition
        {
            public TreviFountainType type;
            public uint costId;
            public int cost1;
            public int cost10;
            public int treviLevel10;
            public List<uint> rareGridId = new List<uint>();
        }
    }
}
