/*
 * Adds per-payment counting for single pay-prize rewards on top of the pay-prize handler. InitJson
 * makes sure the private reward dictionary has an entry for the activity before delegating.
 * AddStep runs the replaced AddStep, then scans every payPrize activity for children that are
 * single-and-need-get with a payNum equal to the payment, and bumps a per-subId count in that
 * activity's _singleRewardDic. IsCanGetSingleAndNeedGet compares those counts with the claims
 * recorded in getAwardDict.
 */
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using Dalnoro.Module;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivityPayPrizeHandler))]
    class HotActivityPayPrizeHandler
    {
        private static wxb.Hotfix __Hotfix_AddStep;
        private static wxb.Hotfix __Hotfix_Reset;
        private static wxb.Hotfix __Hotfix_InitJson;

        [wxb.ReplaceFunction]
        public static void InitJson(ActivityPayPrizeHandler source, ActivityInfo info, string json)
        {
            var _rewardInfoDic = source.GetPrivateField("_rewardInfoDic") as Dictionary<uint, ActivityPayPrizeRewardInfo>;
            // The entry is created first, so it already exists when the helper InitJson and the
            // replaced InitJson run.
            if (!_rewardInfoDic.ContainsKey(info.id))
            {
                _rewardInfoDic[info.id] = new ActivityPayPrizeRewardInfo(info.id);
            }

            HotfixActivityPayPrizeHandler.InitJson(info, json);
            __Hotfix_InitJson.Invoke(source, info, json);
        }

        [wxb.ReplaceFunction]
        public static void AddStep(ActivityPayPrizeHandler source, long payNum)
        {
            __Hotfix_AddStep.Invoke(source, payNum);

            var list = ActivityManager.GetActivityListByType("payPrize", true);
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    var info = list[i];

                    for (int j = 0; j < info.definition.childList.Count; j++)
                    {
                        var def = info.definition.childList[j] as ActivityPayPrizeDefinition;
                        // Only exact amounts count. A payment of 60 increments children whose
                        // payNum is 60, and not those with other thresholds.
                        if (def != null && def.IsSingleAndNeedGet() && def.payNum == payNum)
                        {
                            // _singleRewardDic maps subId to the number of matching payments. A
                            // first match sets the count to 1, and a second payment of the same
                            // amount raises it to 2.
                            var dic = (GetOrAddRewardInfo(source, info).GetPrivateField("_singleRewardDic") as Dictionary<uint, int>);
                            if (dic.ContainsKey(def.subId))
                            {
                                dic[def.subId]++;
                            }
                            else
                            {
                                dic[def.subId] = 1;
                            }
                        }
                    }
                }
            }

            HotfixActivityPayPrizeHandler.AddStep(payNum);
        }

        /// <summary>
        /// Looks up the reward info through the global ActivityManager.activityPayPrizeHandler. On
        /// a miss, it creates a new entry and stores it in source's private _rewardInfoDic, so
        /// later lookups for this activity id find it.
        /// </summary>
        private static ActivityPayPrizeRewardInfo GetOrAddRewardInfo(ActivityPayPrizeHandler source, ActivityInfo activityInfo)
        {
            var info = ActivityManager.activityPayPrizeHandler.GetRewardInfo(activityInfo.id);
            
            if (null == info)
            {
                info = new ActivityPayPrizeRewardInfo(activityInfo.id);

                var list = source.GetPrivateField("_rewardInfoDic") as Dictionary<uint, ActivityPayPrizeRewardInfo>;
                list[activityInfo.id] = info;
            }

            return info;
        }

        [wxb.ReplaceFunction]
        public static void Reset(ActivityPayPrizeHandler source)
        {
            __Hotfix_Reset.Invoke(source);
            // The helper reset runs after the replaced Reset.
            HotfixActivityPayPrizeHandler.Reset();
        }

        /// <summary>
        /// Returns true only for a single-and-need-get child that has been earned more often than
        /// claimed. shouldGetTimes is the payment count from the reward info and hasGetTimes comes
        /// from getAwardDict; each stays 0 when absent. For example, 3 payments and 1 claim gives
        /// true, while 2 and 2 gives false.
        /// </summary>
        public static bool IsCanGetSingleAndNeedGet(ActivityInfo info, ActivityPayPrizeDefinition def)
        {
            if (def.IsSingleAndNeedGet())
            {
                // A finished award returns false before any counts are compared.
                if (ActivityManager.IsGetAwardOver(info, def))
                {
                    return false;
                }

                var id = def.subId;
                int hasGetTimes = 0;
                info.getAwardDict.TryGetValue(id, out hasGetTimes);

                int shouldGetTimes = 0;
                var infoOld = ActivityManager.activityPayPrizeHandler.GetRewardInfo(info.id);
                if (infoOld != null)
                {
                    shouldGetTimes = infoOld.GetSingleRewardTimes(id);
                }

                return shouldGetTimes > hasGetTimes;
            }
            return false;
        }
    }
}
