/*
 * Answers subscription questions: it finds a head customization definition whose item matches Sub
 * and Honor, checks whether a subscription is active, and counts the daily challenge attempts
 * left. Initialize must run before hearBorderDef is read. IsSubscribe compares exchange record
 * 818's expiry with the server's local time, and GetDailyChallengesLeftTime uses that result to
 * choose between two ways of counting.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App.Award;
using Dalnoro.App.Property;
using Dalnoro.App.Report;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.App
{
    public static class SubscribeManager
    {
        /// <summary>
        /// 心形头像框
        /// </summary>
        public static CustomizeShowDefinition hearBorderDef = null ;

        public static void Initialize()
        {
            // Stops at the first match; if none matches, hearBorderDef keeps its earlier value,
            // which is null on the first run.
            List<CustomizeShowDefinition> allDef = CustomizeShowDefined.GetInstance().GetList(CustomizeShowType.Head); 
            for (int i = 0; i < allDef.Count; i++)
            {
                uint itemId = allDef[i].itemId;
                ItemDefinition itemDef = ItemDefined.GetInstance().GetItemDefinition(itemId);
                if (itemDef != null && itemDef.effectNum1 == (int)ItemHeadType.Sub && itemDef.effectType == (int)ItemEffect.Honor)
                {
                    hearBorderDef = allDef[i];
                    return;
                }
            }
        }
        
        /// <summary>
        /// 是否已订阅
        /// </summary>
        public static bool IsSubscribe()
        {
            var _AwardTimesInfo = AwardManager.GetExchangeInfo(818);
            // Active only while lastTime lies strictly after the server's local now; a missing
            // record counts as not subscribed.
            if (_AwardTimesInfo != null && _AwardTimesInfo.lastTime > TimeManager.GetServerLocalDateTime())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取每日汇战剩余挑战次数
        /// </summary>
        public static int GetDailyChallengesLeftTime(uint type, out int totalTimes)
        {
            bool isPassCard = IsSubscribe();
            var def = DailyChallengeDefined.GetInstance().GetDefinition(type);
            var countTimes = AwardManager.GetTimes(def.countAwardId);
            int awardTimes = AwardManager.GetTimes(def.awardId);
            uint _skipLimitCount = 0;
            // A missing or zero useBuyId makes the first branch below apply regardless of time.
            if (def.passHotData.ContainsKey("useBuyId"))
            {
                _skipLimitCount = def.passHotData["useBuyId"].ToUInt32();
            }
            DateTime specialTime = TimeUtil.ToServerLocalDateTime(1613750400L);
            // First branch: the total is awardTimes plus dailyTimes plus the subscriber-only
            // extraTimes, and countTimes is taken off it, so 2+3+1-4 leaves 2 of 6; this result is
            // not clamped at zero.
            if (TimeManager.GetServerLocalDateTime() < specialTime || isPassCard || _skipLimitCount == 0)
            {
                int extraTimes = 0;
                if (isPassCard &&  def.passHotData.ContainsKey("extraTimes"))
                {
                    extraTimes += def.passHotData["extraTimes"].ToInt32();
                }
                totalTimes = (int)(awardTimes + def.dailyTimes + extraTimes);
                return (int)(awardTimes + def.dailyTimes + extraTimes - countTimes);
            }
            else
            {
                // Second branch: daily and bought attempts are counted apart and each is clamped
                // at zero, so dailyTimes 3 with countTimes 5 gives 0 and awardTimes 2 with
                // useBuyCount 1 gives 1, leaving 1 of 5.
                int useBuyCount = AwardManager.GetTimes(_skipLimitCount);
                totalTimes = (int)(awardTimes + def.dailyTimes);
                long countLeft = def.dailyTimes - countTimes;
                if (countLeft < 0) countLeft = 0;
                long awardLeft = awardTimes - useBuyCount;
                if (awardLeft < 0) awardLeft = 0;
                return (int)(countLeft + awardLeft);
            }
        }
    }
}
