/*
 * Replaces the heroInfo and petInfo getters of UnitFightStatistics with a lazy fill that sets both
 * values at once. On the first read of either getter, it asks a FightStatisticsHandler for the
 * unit at cellIndex and stores the hero and pet info in the object's private fields. It also sets
 * _isGetInfo, so later reads are passed on to the original getters held by the hook fields.
 */
using Dalnoro.App.Fight;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease, ReplaceType(typeof(UnitFightStatistics))]
    class HotUnitFightStatistics
    {
        private static wxb.Hotfix __Hotfix_get_heroInfo;

        private static wxb.Hotfix __Hotfix_get_petInfo;

        [ReplaceFunction("__Hotfix_get_heroInfo")]
        public static FightUnitInfo get_heroInfo(UnitFightStatistics statistics)
        {
            if (!(bool)ClassPrivateTool.GetPrivateField(statistics, "_isGetInfo"))
            {
                FightStatisticsHandler fightStatisticsHandler = App.Fight.FightManager.statisticsHandler;
                object handlerObj;
                // A FightStatisticsHandler stored under Handler in emptyHotObject takes the place
                // of the global FightManager.statisticsHandler; any other value there is ignored.
                if (statistics.emptyHotObject != null && statistics.emptyHotObject.TryGetValue("Handler", out handlerObj) && handlerObj is FightStatisticsHandler)
                {
                    fightStatisticsHandler = (handlerObj as FightStatisticsHandler);
                }
                FightUnitInfo fightUnitInfo;
                FightPetInfo fightPetInfo;
                // One lookup fills both out values, so _heroInfo and _petInfo are always written
                // together. _isGetInfo is set only after the lookup, so if the lookup throws, the
                // object stays unfetched and the next read tries again.
                fightStatisticsHandler.GetUnitInfo(statistics.cellIndex, out fightUnitInfo, out fightPetInfo);
                ClassPrivateTool.SetPrivateField(statistics, "_isGetInfo", true);
                ClassPrivateTool.SetPrivateField(statistics, "_heroInfo", fightUnitInfo);
                ClassPrivateTool.SetPrivateField(statistics, "_petInfo", fightPetInfo);
                return fightUnitInfo;
            }

            // Already fetched: the call goes to the original getter held by the hook field.
            return __Hotfix_get_heroInfo.Invoke(statistics) as App.Fight.FightUnitInfo;
        }


        /// <summary>
        /// Same lazy fill as get_heroInfo but returns the pet half. Whichever getter runs first
        /// fills both fields.
        /// </summary>
        [ReplaceFunction("__Hotfix_get_petInfo")]
        public static FightPetInfo get_petInfo(UnitFightStatistics statistics)
        {
            if (!(bool)ClassPrivateTool.GetPrivateField(statistics, "_isGetInfo"))
            {
                FightStatisticsHandler fightStatisticsHandler = App.Fight.FightManager.statisticsHandler;
                object handlerObj;
                if (statistics.emptyHotObject != null && statistics.emptyHotObject.TryGetValue("Handler", out handlerObj) && handlerObj is FightStatisticsHandler)
                {
                    fightStatisticsHandler = (handlerObj as FightStatisticsHandler);
                }
                FightUnitInfo fightUnitInfo;
                FightPetInfo fightPetInfo;
                fightStatisticsHandler.GetUnitInfo(statistics.cellIndex, out fightUnitInfo, out fightPetInfo);
                ClassPrivateTool.SetPrivateField(statistics, "_isGetInfo", true);
                ClassPrivateTool.SetPrivateField(statistics, "_heroInfo", fightUnitInfo);
                ClassPrivateTool.SetPrivateField(statistics, "_petInfo", fightPetInfo);
                return fightPetInfo;
            }
            return __Hotfix_get_petInfo.Invoke(statistics) as FightPetInfo;
        }
    }
}
