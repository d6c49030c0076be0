// Stand-in for the client's class ItemRatioInfo: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class ItemRatioInfo
    {
        public uint itemId;
        public int propertyType;
        public float ratio;
    }
}
