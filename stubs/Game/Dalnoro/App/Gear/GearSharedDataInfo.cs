// Stand-in for the client's GearSharedDataInfo: holds the fields the hot-fix reads.
using System.Collections.Generic;
using Qingame.Sproto;

namespace Dalnoro.App.Gear
{
    public class GearSharedDataInfo
    {
        public static GearSharedDataInfo Create(SpObject p0)
        { return default; }
        public string GetData(uint p0, int p1, long p2)
        { return default; }
        public int id;
        public int index;
        public List<GearKitsInfo> kitsList = new List<GearKitsInfo>();
        public object round;
        public object score;
    }
}
