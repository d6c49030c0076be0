/*
 * Rebuilds ActivityPayPrizeRewardInfo's private _singleRewardDic from a Hashtable. The map is
 * always cleared first, then each key is read as a uint id and its value as an int. A null table
 * leaves the map empty.
 */
using wxb;
using Dalnoro.App.Activity;
using System.Collections.Generic;
using System.Collections;
using System;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// 充值豪礼袭来活动
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivityPayPrizeRewardInfo))]
    class HotActivityPayPrizeRewardInfo
    {
        /// <summary>
        /// 刷新
        /// </summary>
        [ReplaceFunction("__Hotfix_Refresh_0")]
        public static void Refresh(ActivityPayPrizeRewardInfo info, Hashtable table)
        {
            Dictionary<uint, int> singleRewardDic = info.GetPrivateField("_singleRewardDic") as Dictionary<uint, int>;
            singleRewardDic.Clear();
            if (table != null)
            {
                foreach (var key in table.Keys)
                {
                    // A key or value that fails to convert is skipped, and the remaining entries
                    // are still loaded.
                    try
                    {
                        singleRewardDic[Convert.ToUInt32(key)] = Convert.ToInt32(table[key]);
                    }
                    catch
                    {
                    }
                }
            }
        }
    }
}
