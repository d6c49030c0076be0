/*
 * Extends fight statistics with per-hero death flags and keeps a short history of past fights'
 * statistics. Calculation first requests a statistics entry for each unit and pet cell and stamps
 * each entry with its handler. It then replays the fight log to mark which heroes end the fight
 * dead, and only after that runs the replaced calculation. Clear and AddOther copy handlers into
 * the static lastList, and GetOtherStatistics finds them again by their FightLogInfo. The death
 * flag itself lives in HeroInfo.passHotData, through the extension methods at the end.
 */
using System.Collections.Generic;
using Dalnoro.App.Fight;
using Dalnoro.App.Property;

namespace Dalnoro.Hotfix
{
    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(FightStatisticsHandler))]
    class HotFightStatisticsHandler
    {
        private static wxb.Hotfix __Hotfix_Calculation;
        private static wxb.Hotfix __Hotfix_Clear;

        /// <summary>
        /// Cap used by Clear and AddOther. An entry is dropped only once Count exceeds the cap, so
        /// lastList peaks at MaxNum + 1, which is 11.
        /// </summary>
        static int MaxNum = 10;

        public static List<FightStatisticsHandler> lastList = new List<FightStatisticsHandler>();

        /// <summary>
        /// Cells marked dead during the current replay. It is cleared at the start and end of
        /// Calculation, so it only holds state while one calculation runs.
        /// </summary>
        public static Dictionary<int, bool> heroDieDict = new Dictionary<int, bool>();
                
        public static void HotfixCalculationHeroDie(FightStatisticsHandler handler)
        {
            // Skips logs that are already calculated or have no rounds. Start info is replayed
            // before the rounds so events stay in fight order, which matters because a later heal
            // must clear an earlier death.
            if (!handler.isCalculationStatistics && handler.fightLogInfo != null && handler.fightLogInfo.fightRoundList != null)
            {
                //先拿开场
                for (int i = 0; i < handler.fightLogInfo.startInfoList.Count; i++)
                {
                    HotfixFightDieInfo(handler, handler.fightLogInfo.startInfoList[i]);
                }

                for (int i = 0; i < handler.fightLogInfo.fightRoundList.Count; i++)
                {
                    HotfixFightDieInfo(handler, handler.fightLogInfo.fightRoundList[i]);
                }
            }
        }

        /// <summary>
        /// Handles one log entry and then recurses depth first into its subList. Example: cell 3
        /// dies in round 2 and gets +50 hp in round 4, so the hero is flagged dead, then unflagged,
        /// and the cell is removed from heroDieDict. A positive hp change on a cell not in
        /// heroDieDict is ignored, as is a zero or negative change.
        /// </summary>
        static void HotfixFightDieInfo(FightStatisticsHandler handler, BaseFightInfo baseFightInfo)
        {
            if (baseFightInfo != null)
            {
                if (baseFightInfo is FightDieInfo)
                {
                    FightDieInfo dieInfo = baseFightInfo as FightDieInfo;
                    var unitStatistics = HotfixGetUnitFightStatistics(handler, dieInfo.cellIndex);
                    if (unitStatistics != null)
                    {
                        FightUnitInfo hfUnit = unitStatistics.heroInfo;
                        if (hfUnit != null && hfUnit.heroInfo != null)
                        {
                            hfUnit.heroInfo.SetHeroFightDie(true);
                            // Recorded only when the unit has hero info, so later heals only
                            // revive cells that were flagged.
                            heroDieDict[dieInfo.cellIndex] = true;
                        }
                    }
                }
                else if (baseFightInfo is FightHpChangeInfo)
                {
                    FightHpChangeInfo hpInfo = baseFightInfo as FightHpChangeInfo;
                    if (hpInfo.hpChange > 0 && heroDieDict.ContainsKey(hpInfo.cellIndex))
                    {
                        var unitStatistics = HotfixGetUnitFightStatistics(handler, hpInfo.cellIndex);
                        if (unitStatistics != null)
                        {
                            FightUnitInfo hfUnit = unitStatistics.heroInfo;
                            if (hfUnit != null && hfUnit.heroInfo != null)
                            {
                                hfUnit.heroInfo.SetHeroFightDie(false);
                            }
                        }
                        heroDieDict.Remove(hpInfo.cellIndex);
                    }

                }

                if(baseFightInfo.subList != null)
                {
                    for (int i = 0; i < baseFightInfo.subList.Count; i++)
                    {
                        HotfixFightDieInfo(handler, baseFightInfo.subList[i]);
                    }
                }
            }
        }

        [wxb.ReplaceFunction]
        public static void Calculation(FightStatisticsHandler handler)
        {

            // Any exception in the preparation below is swallowed, and the replaced Calculation at
            // the end still runs.
            try
            {
                heroDieDict.Clear();
                //构建buff根数据
                if (!handler.isCalculationStatistics && handler.fightLogInfo != null)
                {
                    if (handler.fightLogInfo.fightUnitList != null)
                    {
                        for (int i = 0; i < handler.fightLogInfo.fightUnitList.Count; i++)
                        {
                            HotfixGetUnitFightStatistics(handler, handler.fightLogInfo.fightUnitList[i].cellIndex);
                        }
                    }

                    if (handler.fightLogInfo.fightPetList != null)
                    {
                        for (int i = 0; i < handler.fightLogInfo.fightPetList.Count; i++)
                        {
                            HotfixGetUnitFightStatistics(handler, handler.fightLogInfo.fightPetList[i].cellIndex);
                        }
                    }
                }
                // Each statistics entry gets a dictionary in emptyHotObject that holds its handler
                // under "Handler", and its _isGetInfo is reset to false.
                var _tagMap = ClassPrivateTool.GetPrivateField(handler, "_tagMap") as Dictionary<string, Dictionary<byte, UnitFightStatistics>>;
                //构建每个对象
                foreach (var kv in _tagMap)
                {
                    foreach (var commKV in kv.Value)
                    {
                        if (commKV.Value.emptyHotObject == null)
                            commKV.Value.emptyHotObject = new Dictionary<string, object>();

                        ((Dictionary<string, object>)commKV.Value.emptyHotObject)["Handler"] = handler;
                        ClassPrivateTool.SetPrivateField(commKV.Value, "_isGetInfo", false);
                    }
                }

                // The death replay runs after the entries are prepared, so lookups by cell find
                // them.
                HotfixCalculationHeroDie(handler);

                heroDieDict.Clear();

            }
            catch  { }



            __Hotfix_Calculation.Invoke(handler);
        }

        [wxb.ReplaceFunction]
        public static void Clear(FightStatisticsHandler handler)
        {
            // Before the replaced Clear runs, a new handler takes this fight's log, calculated
            // flag and _tagMap entries. The inner dictionaries are the same objects, not copies.
            if (handler.fightLogInfo != null)
            {
                if (lastList.Count > MaxNum)
                {
                    lastList.RemoveAt(0);
                }

                FightStatisticsHandler newHandler = new FightStatisticsHandler();
                newHandler.fightLogInfo = handler.fightLogInfo;
                newHandler.isCalculationStatistics = handler.isCalculationStatistics;

                var _tagMap = ClassPrivateTool.GetPrivateField(handler, "_tagMap") as Dictionary<string, Dictionary<byte, UnitFightStatistics>>;
                var newTagMap = ClassPrivateTool.GetPrivateField(newHandler, "_tagMap") as Dictionary<string, Dictionary<byte, UnitFightStatistics>>;
                foreach (var kv in _tagMap)
                {
                    newTagMap[kv.Key] = kv.Value;
                }
                lastList.Add(newHandler);
            }

            
            __Hotfix_Clear.Invoke(handler);

        }


        /// <summary>
        /// Adds a log that has no statistics yet, marked as not calculated, under the same size cap
        /// as Clear.
        /// </summary>
        public static void AddOther(FightLogInfo fightLogInfo)
        {
            if (fightLogInfo != null)
            {
                if (lastList.Count > MaxNum)
                {
                    lastList.RemoveAt(0);
                }

                FightStatisticsHandler newHandler = new FightStatisticsHandler();
                newHandler.fightLogInfo = fightLogInfo;
                //增加之前的
                newHandler.isCalculationStatistics = false;
                lastList.Add(newHandler);
            }
        }




        static UnitFightStatistics HotfixGetUnitFightStatistics(FightStatisticsHandler handler, byte unit, bool isGet = false)
        {
            // Calls the handler's private GetUnitFightStatistics by reflection. A result that is
            // not a UnitFightStatistics comes back as null.
            return ClassPrivateTool.CallPrivateMethod(handler, "GetUnitFightStatistics", unit, isGet) as UnitFightStatistics;
        }

        public static Dictionary<byte, UnitFightStatistics> GetOtherStatistics(string tag, FightLogInfo fightLogInfo)
        {
            var handler = GetOtherhandler(fightLogInfo);
            if (handler != null)
            {
                return handler.GetUnitFightStatistics(tag);
            }
            // Never returns null. When no stored handler matches the log, an empty dictionary is
            // returned.
            return new Dictionary<byte, UnitFightStatistics>();
        }

        public static FightStatisticsHandler GetOtherhandler(FightLogInfo fightLogInfo)
        {
            // Returns the first stored handler whose log equals fightLogInfo, so the oldest match
            // wins. Returns null if there is none.
            for (int i = 0; i < lastList.Count; i++)
            {
                if (lastList[i].fightLogInfo == fightLogInfo)
                {
                    return lastList[i];
                }
            }

            return null;
        }

    }


    public static class HotFightStatisticsHandlerUtil
    {
        public static void SetHeroFightDie(this HeroInfo heroInfo, bool flag)
        {
            // Stores "1" for dead and an empty string otherwise. GetHeroFightDie reads only "1" as
            // true, and a missing key reads as false.
            heroInfo.passHotData["HeroFightDie"] = flag ? "1" : string.Empty;
        }

        public static bool GetHeroFightDie(this HeroInfo heroInfo)
        {
            string str;
            return heroInfo.passHotData.TryGetValue("HeroFightDie", out str) && str == "1";
        }
    }
}
