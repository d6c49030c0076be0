// Stand-in for the client's FightHpChangeInfo: holds the fields the hot-fix reads.
using Dalnoro.App.Unit;
using System.Collections;
using Qingame.Sproto;

namespace Dalnoro.App.Fight
{
    public class FightHpChangeInfo : BaseFightInfo
    {
        public static FightHpChangeInfo CreateFromProto(SpObject data)
        { return default; }
        public static FightHpChangeInfo CreateFromTable(Hashtable table)
        { return default; }
        public byte cellIndex;
        public int hpChange;
        public int hpShow;
        public int hpShowSever;
        public int maxHpChange;
        public int shieldHurt;
        public int sourceCellIndex;
        public FightUnitMobile unit;
        public bool isStatistics;
    }
}
