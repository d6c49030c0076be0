/*
 * Plain data holder: a list of entries, each pairing an id, type and count with a float display
 * value.
 */
using System.Collections.Generic;

namespace Dalnoro.Module
{
    public class GachaRatioExParm
    {
        public List<RatioShowInfo> show;
    }

    public class RatioShowInfo
    {
        public uint id;
        public uint type;
        public uint count;
        public float showValue;
    }
}
