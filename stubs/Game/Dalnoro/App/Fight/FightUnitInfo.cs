// Stand-in for the client's FightUnitInfo: holds the fields the hot-fix reads.
using System.Collections;
using Dalnoro.App.Property;
using Qingame.Sproto;

namespace Dalnoro.App.Fight
{
    public class FightUnitInfo
    {
        public static FightUnitInfo CreateFromProto(SpObject data)
        { return default; }
        public static FightUnitInfo CreateFromTable(Hashtable data)
        { return default; }
        public byte cellIndex;
        public HeroInfo heroInfo;
        public bool isMember;
        public uint monsterId;
        public uint skinId;
    }
}
