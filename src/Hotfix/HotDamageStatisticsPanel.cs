/*
 * Replaces DamageStatisticsPanel.GetList so that the statistics list it returns is sorted by
 * cellIndex, in ascending order, before any caller sees it.
 */
using System;
using System.Collections.Generic;
using wxb;
using Dalnoro.App.Fight;
using Dalnoro.Module;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(DamageStatisticsPanel))]
    class HotDamageStatisticsPanel
    {
        private static wxb.Hotfix __Hotfix_GetList;

        [ReplaceFunction]

        static List<UnitFightStatistics> GetList(DamageStatisticsPanel source, string tag)
        {
            // Runs the replaced GetList and then sorts that same list in place. List.Sort is not
            // stable, so entries with equal cellIndex may change their relative order.
            var statistics = __Hotfix_GetList.Invoke(source, tag) as List<UnitFightStatistics>;
            statistics.Sort(ListSort);
            return statistics;
        }


        static int ListSort(UnitFightStatistics x,UnitFightStatistics y)
        {
            if (x.cellIndex > y.cellIndex)
            {
                return 1;
            }
            else if (x.cellIndex < y.cellIndex)
            {
                return -1;
            }
            return 0;
        }
    }
}
