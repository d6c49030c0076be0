// Stand-in for the client's GearKitsInfo: holds the fields the hot-fix reads.
using Qingame.Sproto;

namespace Dalnoro.App.Gear
{
    public class GearKitsInfo
    {
        public uint boxId;
        public static bool CheckEquals(object p0, GearKitsInfo p1)
        { return default; }
        public static GearKitsInfo Create(SpObject p0)
        { return default; }
        public uint kitsId;
        public uint param;

        // Copies every field of from into to.
        public static void CopyTo(GearKitsInfo from, GearKitsInfo to)
        {
            to.boxId = from.boxId;
            to.kitsId = from.kitsId;
            to.param = from.param;
        }
    }
}
