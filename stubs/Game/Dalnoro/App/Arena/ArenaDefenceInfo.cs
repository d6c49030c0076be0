// Stand-in for the client's ArenaDefenceInfo: the defence line-up of a player, as the server sent it.
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.Hotfix;
using Qingame.Sproto;

namespace Dalnoro.App.Arena
{
    public class ArenaDefenceInfo : BaseGameHotFixInfoExtend
    {
        public uint userId;
        public string name;
        public int fightWayType;
        public uint fightPower;
        public List<HeroInfo> heros = new List<HeroInfo>();

        public static ArenaDefenceInfo CreateFromProto(SpObject obj, int fightWayType, uint userId, string name)
        {
            ArenaDefenceInfo info = new ArenaDefenceInfo();
            info.userId = userId;
            info.name = name;
            info.fightWayType = fightWayType;
            info.fightPower = obj?["FightPower"]?.AsUint() ?? 0;
            if (obj != null)
            {
                info.ParseExtend(obj);
            }
            return info;
        }
    }
}
