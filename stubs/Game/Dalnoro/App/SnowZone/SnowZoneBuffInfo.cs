// Stand-in for the client's SnowZoneBuffInfo: holds the fields the hot-fix reads.
using Qingame.Sproto;

namespace Dalnoro.App.SnowZone
{
    public class SnowZoneBuffInfo
    {
        public static SnowZoneBuffInfo CreateFromProto(SpObject p0)
        { return default; }
        public uint id;
        public uint levelId;
    }
}
