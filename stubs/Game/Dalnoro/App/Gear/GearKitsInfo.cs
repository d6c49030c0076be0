// Stand-in for the client's GearKitsInfo: holds the fields the hot-fix reads.
using Qingame.Sproto;

namespace Dalnoro.App.Gear
{
    public class GearKitsInfo
    {
        public uint boxId;
        public static bool CheckEquals(GearKitsInfo a, GearKitsInfo b)
        {
            return a.boxId == b.boxId && a.kitsId == b.kitsId && a.param == b.param;
        }

        // Read from the server's row, with the keys src sends a kit under.
        public static GearKitsInfo Create(SpObject obj)
        {
            return new GearKitsInfo { boxId = obj["BoxId"].AsUint(), kitsId = obj["Id"] != null ? obj["Id"].AsUint() : 0, param = obj["Param"] != null ? obj["Param"].AsUint() : 0 };
        }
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
