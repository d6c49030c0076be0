// Stand-in for the client's FightHpChangeInfo: holds the fields the hot-fix reads.
using Dalnoro.App.Unit;
using System.Collections;
using Qingame.Sproto;

namespace Dalnoro.App.Fight
{
    public class FightHpChangeInfo
    {
        public static FightHpChangeInfo CreateFromProto(SpObject data)
        { return default; }
        public static FightHpChangeInfo CreateFromTable(Hashtable table)
        { return default; }
        public byte cellIndex;
        public int hpChange;
        public object hpShow;
        public object hpShowSever;
        public int maxHpChange;
        public object shieldHurt;
        public int sourceCellIndex;
        public FightUnitMobile unit;
    }
}
