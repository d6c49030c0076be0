// Stand-in for the client's snow-zone opponent: the level and the opponent's formation.
using System.Collections.Generic;
using Dalnoro.App.Fight;
using Qingame.Sproto;

namespace Dalnoro.App.SnowZone
{
    public class SnowZoneOpponentInfo
    {
        public uint levelId;
        public List<SnowZoneMonsterInfo> list = new List<SnowZoneMonsterInfo>();

        public static SnowZoneOpponentInfo CreateFromProto(SpObject obj)
        {
            SnowZoneOpponentInfo info = new SnowZoneOpponentInfo();
            info.levelId = obj["LevelId"] != null ? obj["LevelId"].AsUint() : 0;
            return info;
        }
    }
}
