// Stand-in for the client's SnowZoneBuffInfo: a buff of the snow zone and the level it was got at, read from the server's row.
using Qingame.Sproto;

namespace Dalnoro.App.SnowZone
{
    public class SnowZoneBuffInfo
    {
        public static SnowZoneBuffInfo CreateFromProto(SpObject obj)
        {
            return new SnowZoneBuffInfo { id = obj["Id"].AsUint(), levelId = obj["LevelId"] != null ? obj["LevelId"].AsUint() : 0 };
        }
        public uint id;
        public uint levelId;
    }
}
