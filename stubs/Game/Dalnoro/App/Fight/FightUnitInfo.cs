// Stand-in for the client's FightUnitInfo: holds the fields the hot-fix reads. A unit's record of a fight's log (FightBaseDecode)
// has b its cell, c its monster id, d its skin id, e 1 on the member's side, f its player's user id, g its player's record
// (src reads its FightPower): these letters but g are the stand-in's own (src reads none of them).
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
            info.heroInfo = new HeroInfo { userId = System.Convert.ToUInt32(read("f") ?? 0) };
            return info;
        }
        public byte cellIndex;
        public HeroInfo heroInfo;
        public bool isMember;
        public uint monsterId;
        public uint skinId;
    }
}
