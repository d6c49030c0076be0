/*
 * Extension methods that read a rank entry's generic param1, param2 and param3 slots as top-arena
 * history rank, champion count and first season, narrowing each with a cast.
 */
using Qingame.Collections;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.Module;
using Dalnoro.Util;

namespace Dalnoro.App.Util
{
    public static class HotfixRankUtil
    {
        
        public static byte GetTopArenaHistoryRank(this App.Rank.RankInfo info)
        {
            return (byte)info.param1;
        }

        public static uint GetTopArenaChampionTimes(this App.Rank.RankInfo info)
        {
            return (uint)info.param2;
        }

        public static uint GetTopArenaFirstSeason(this App.Rank.RankInfo info)
        {
            return (uint)info.param3;
        }

    }
}
