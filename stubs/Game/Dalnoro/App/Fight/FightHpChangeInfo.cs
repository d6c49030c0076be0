// Stand-in for the client's FightHpChangeInfo: holds the fields the hot-fix reads.
using Dalnoro.App.Unit;
using System.Collections;
using Qingame.Sproto;

namespace Dalnoro.App.Fight
{
    public class FightHpChangeInfo : BaseFightInfo
    {
        // Fight log entry 7 (as src's HotFightManager.DebugLog labels it): b cell, c hp change, d source cell,
        // f max hp change, k shield lost.
        public static FightHpChangeInfo CreateFromProto(SpObject data)
        {
            return Create(key => data[key] != null ? data[key].Value : null);
        }
        public static FightHpChangeInfo CreateFromTable(Hashtable table)
        {
            return Create(key => table[key]);
        }
        private static FightHpChangeInfo Create(System.Func<string, object> read)
        {
            FightHpChangeInfo info = new FightHpChangeInfo { infoType = 7 };
            info.cellIndex = System.Convert.ToByte(read("b") ?? 0);
            info.hpChange = System.Convert.ToInt32(read("c") ?? 0);
            info.sourceCellIndex = System.Convert.ToInt32(read("d") ?? 0);
            info.maxHpChange = System.Convert.ToInt32(read("f") ?? 0);
            info.shieldHurt = System.Convert.ToInt32(read("k") ?? 0);
            return info;
        }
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
