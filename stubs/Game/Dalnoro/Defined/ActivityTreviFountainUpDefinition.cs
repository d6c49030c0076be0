// Stand-in for the client's activity child definition ActivityTreviFountainUpDefinition: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.Enums;

namespace Dalnoro.Defined
{
    public class ActivityTreviFountainUpDefinition : BaseChildActivityDefinition
    {
        public float add;
        public uint grid;
        public float trigger;
        public TreviFountainType type;
    }
}
