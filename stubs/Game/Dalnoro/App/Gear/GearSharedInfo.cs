// Stand-in for the client's GearSharedInfo: holds the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.App.Gear
{
    public class GearSharedInfo
    {
        public List<GearSharedDataInfo> list = new List<GearSharedDataInfo>();
        public uint userId;
    }
}
