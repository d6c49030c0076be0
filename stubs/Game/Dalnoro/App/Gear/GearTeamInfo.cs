// Stand-in for the client's GearTeamInfo: holds the fields the hot-fix reads.
using Qingame.Sproto;

namespace Dalnoro.App.Gear
{
    public class GearTeamInfo
    {
        public uint boxId;
        public static GearTeamInfo Create(SpObject p0)
        { return default; }
        public int fightType;
        public int pos;
        public uint skillId;
        public uint userId;
    }
}
