// Stand-in for the client's SnowZoneMonsterInfo: holds the fields the hot-fix reads.
using Dalnoro.App.Fight;

namespace Dalnoro.App.SnowZone
{
    public class SnowZoneMonsterInfo : FightPositionInfo
    {
        public long hp;
        public float hpMax;
        public uint id;
        public int index;
    }
}
