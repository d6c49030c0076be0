// Stand-in for the client's GearTeamInfo: one slot of the gear team, read from the server's row (Pos is the box, as src sends it).
using Qingame.Sproto;

namespace Dalnoro.App.Gear
{
    public class GearTeamInfo
    {
        public uint boxId;
        public static GearTeamInfo Create(SpObject obj)
        {
            GearTeamInfo info = new GearTeamInfo();
            info.boxId = obj["Pos"].AsUint();
            info.fightType = obj["FightType"] != null ? obj["FightType"].AsInt() : 0;
            info.userId = obj["UserId"] != null ? obj["UserId"].AsUint() : 0;
            info.skillId = obj["SkillId"] != null ? obj["SkillId"].AsUint() : 0;
            return info;
        }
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
