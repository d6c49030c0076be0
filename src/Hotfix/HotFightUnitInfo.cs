/*
 * Replaces FightUnitInfo's two factory methods: each first calls the method being replaced through
 * its wxb Hotfix field, then adjusts the returned unit. Hero units get their shown clothes as
 * skinId. Units whose heroInfo has a nonzero userId have monsterId cleared. The table path sets
 * skinId only when a "g" entry exists, and then also stores that entry's FightPower in
 * passHotData.
 */
using System.Collections;
using System.Collections.Generic;
using Dalnoro.App.Fight;
using Dalnoro.App.Unit;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Qingame;
using Qingame.Utils;
using Qingame.Sproto;
using UnityEngine;
using wxb;

// 换皮战斗功能挂靠
namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(Dalnoro.App.Fight.FightUnitInfo))]
    class HotFightUnitInfo
    {
        /// <summary>
        /// Hook to the replaced CreateFromTable, invoked first to build the base unit before the
        /// edits below.
        /// </summary>
        static wxb.Hotfix __Hotfix_CreateFromTable;
        static wxb.Hotfix __Hotfix_CreateFromProto;

        [ReplaceFunction]
		public static Dalnoro.App.Fight.FightUnitInfo CreateFromTable(System.Collections.Hashtable data)
		{
            FightUnitInfo ret = (FightUnitInfo)__Hotfix_CreateFromTable.Invoke(null, data);
            if (data["g"] != null)
            {
                ret.skinId = HotHeroInfo.GetHeroShowClothes(ret.heroInfo);
                Hashtable json = JsonUtil.jsonDecode((string)data["g"]) as Hashtable;
                if (ret.heroInfo.passHotData == null)
                {
                    ret.heroInfo.passHotData = new Dictionary<string, string>();
                }
                // A missing FightPower still writes "0", so recordFightPower is always set once a
                // "g" entry exists.
                if (json["FightPower"] != null) {
                    ret.heroInfo.passHotData["recordFightPower"] = json["FightPower"].ToString();
                } else {
                    ret.heroInfo.passHotData["recordFightPower"] = "0";
                }
            }
            // Runs whether or not "g" exists; e.g. userId 5 sets monsterId to 0, while userId 0
            // keeps it.
            if (ret.heroInfo != null && ret.heroInfo.userId != 0) {
                ret.monsterId = 0;
            }
            return ret;
		}

        [ReplaceFunction]
		public static Dalnoro.App.Fight.FightUnitInfo CreateFromProto(Qingame.Sproto.SpObject data)
		{
            FightUnitInfo ret  =  __Hotfix_CreateFromProto.Invoke(null, data) as FightUnitInfo;
            if (ret.heroInfo != null) {
                ret.skinId = HotHeroInfo.GetHeroShowClothes(ret.heroInfo);
                if (ret.heroInfo.userId != 0) {
                    ret.monsterId = 0;
                }
            }
            return ret;
		}
    }
}
