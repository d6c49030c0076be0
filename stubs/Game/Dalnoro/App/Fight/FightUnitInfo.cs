// Stand-in for the client's FightUnitInfo: holds the fields the hot-fix reads. The field names of its proto and
// table forms are the stand-in's own (src reads none of them).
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
            info.cellIndex = System.Convert.ToByte(read("CellIndex") ?? 0);
            info.monsterId = System.Convert.ToUInt32(read("MonsterId") ?? 0);
            info.skinId = System.Convert.ToUInt32(read("SkinId") ?? 0);
            info.isMember = System.Convert.ToBoolean(read("IsMember") ?? false);
            return info;
        }
        public byte cellIndex;
        public HeroInfo heroInfo;
        public bool isMember;
        public uint monsterId;
        public uint skinId;
    }
}
