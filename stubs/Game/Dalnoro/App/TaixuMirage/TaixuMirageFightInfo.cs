// Stand-in for the client's TaixuMirageFightInfo: holds the fields the hot-fix reads.
using System.Collections.Generic;
using Qingame.Sproto;

namespace Dalnoro.App.TaixuMirage
{
    public class TaixuMirageFightInfo
    {
        public static TaixuMirageFightInfo CreateFromProto(SpObject p0, int p1)
        { return default; }
        public List<TaixuMirageMonsterHp> hpList = new List<TaixuMirageMonsterHp>();
        public List<int> idList = new List<int>();
        public int point;
        public static void SetHpList(TaixuMirageFightInfo p0, string p1)
        { }
        public List<TaixuMirageFightShopInfo> shopList = new List<TaixuMirageFightShopInfo>();
        public int state;
        public int step;
        public int type;
    }
}
