// Stand-in for the client's TaixuMirageFightInfo: one step of a mirage path, read from the server's row.
// Keys src names nowhere (Type, State, Point, IdList) are the stand-in's own; a shop row is read as the other shops' (AwardId, Pos, IsGet),
// and the Monster string as a JSON list of {hp, hpMax}, as the mirror tables keep a unit's health.
using System;
using System.Collections;
using System.Collections.Generic;
using Qingame.Sproto;
using Qingame.Utils;

namespace Dalnoro.App.TaixuMirage
{
    public class TaixuMirageFightInfo
    {
        public static TaixuMirageFightInfo CreateFromProto(SpObject obj, int step)
        {
            TaixuMirageFightInfo info = new TaixuMirageFightInfo { step = step };
            info.type = obj["Type"] != null ? obj["Type"].AsInt() : 0;
            info.state = obj["State"] != null ? obj["State"].AsInt() : 0;
            info.point = obj["Point"] != null ? obj["Point"].AsInt() : 0;
            info.idList = SpUtil.ToIntList(obj["IdList"]);
            foreach (SpObject shop in SpUtil.ToSpObjectArray(obj["ShopList"]))
            {
                info.shopList.Add(new TaixuMirageFightShopInfo { awardId = shop["AwardId"].AsUint(), pos = shop["Pos"] != null ? shop["Pos"].AsInt() : 0,
                    isGet = shop["IsGet"] != null && shop["IsGet"].AsBoolean(), step = (uint)step });
            }
            if (obj["Monster"] != null)
            {
                SetHpList(info, obj["Monster"].AsString());
            }
            return info;
        }
        public List<TaixuMirageMonsterHp> hpList = new List<TaixuMirageMonsterHp>();
        public List<int> idList = new List<int>();
        public int point;
        public static void SetHpList(TaixuMirageFightInfo info, string hpListStr)
        {
            info.hpList.Clear();
            ArrayList list = JsonUtil.jsonDecode(hpListStr) as ArrayList;
            if (list != null)
            {
                foreach (Hashtable unit in list)
                {
                    info.hpList.Add(new TaixuMirageMonsterHp { hp = Convert.ToInt64(unit["hp"]), hpMax = Convert.ToInt64(unit["hpMax"]) });
                }
            }
        }
        public List<TaixuMirageFightShopInfo> shopList = new List<TaixuMirageFightShopInfo>();
        public int state;
        public int step;
        public int type;
    }
}
