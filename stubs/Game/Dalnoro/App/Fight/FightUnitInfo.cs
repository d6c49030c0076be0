// Stand-in for the client's FightUnitInfo: holds the fields the hot-fix reads. A unit's record of a fight's log
// (FightBaseDecode) has b its cell, c a monster's id, d its skin id, e 1 on the member's side, f a hero's player's user id,
// g that player's record (src reads its FightPower), h a hero's unit id (a hero has its HeroInfo): the letters but g are
// the stand-in's own.
using System.Collections;
using Dalnoro.App.Property;
using Qingame.Sproto;

namespace Dalnoro.App.Fight
{
    public class FightUnitInfo
    {
        public static FightUnitInfo CreateFromProto(SpObject data)
        {
            return Create(key => data[key] != null ? data[key].Value : null);
        }
        public static FightUnitInfo CreateFromTable(Hashtable data)
        {
            return Create(key => data[key]);
        }
        private static FightUnitInfo Create(System.Func<string, object> read)
        {
            FightUnitInfo info = new FightUnitInfo();
            info.cellIndex = System.Convert.ToByte(read("b") ?? 0);
            info.monsterId = System.Convert.ToUInt32(read("c") ?? 0);
            info.skinId = System.Convert.ToUInt32(read("d") ?? 0);
            info.isMember = System.Convert.ToInt32(read("e") ?? 0) == 1;
            uint unitId = System.Convert.ToUInt32(read("h") ?? 0);
            uint userId = System.Convert.ToUInt32(read("f") ?? 0);
            info.heroInfo = unitId != 0 ? new HeroInfo { unitId = unitId, userId = userId } : null;
            return info;
        }
        public byte cellIndex;
        public HeroInfo heroInfo;
        public bool isMember;
        public uint monsterId;
        public uint skinId;
    }
}
