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

        // Copies every field of from into to.
        public static void CopyTo(GearTeamInfo from, GearTeamInfo to)
        {
            to.boxId = from.boxId;
            to.fightType = from.fightType;
            to.pos = from.pos;
            to.skillId = from.skillId;
            to.userId = from.userId;
        }
    }
}
