/*
 * Assigns heroes to lab tasks so that each task's hero slots are filled and its rank, profession
 * and camp requirements are met. TryToMatchMaxHeros walks the tasks in order and calls MatchHero
 * for each. MatchHero compares the required conditions (SetConditionInfo) with those the task's
 * current heroes already meet (GetHadReachCondition), picks one hero for the first unmet
 * condition, and recurses until none is left, then fills the remaining slots. The static
 * oldNotReachListTemp holds the previous pass's unmet list, so a pass that made no progress ends
 * with the task's hero list cleared.
 */
using System;
using System.Collections.Generic;
using Dalnoro.Enums;
using Dalnoro.App.Property;
using Dalnoro.App.Lab;

namespace Hotfix.Util
{
    /// <summary>
    /// 任务工具
    /// </summary>
    public class LabTaskUtil
    {
        /// <summary>
        /// Returns the required conditions that no hero in info.heroList meets yet, in ascending
        /// enum order. Each required condition appears only once, so a single Remove drops it.
        /// Duplicates in the met list, which arise when several heroes meet the same condition,
        /// just repeat a Remove that finds nothing.
        /// </summary>
        private static List<LabTaskConditionType> GetNotReachCondition(LabItemInfo info)
        {
            List<LabTaskConditionType> hadReachList = GetHadReachCondition(info);
            List<LabTaskConditionType> notReachList = new List<LabTaskConditionType>();
            List<LabTaskConditionType> conditions = SetConditionInfo(info);
            foreach (LabTaskConditionType type in conditions)
            {
                notReachList.Add(type);
            }
            if (hadReachList.Count > 0)
            {
                foreach (LabTaskConditionType ctype in conditions)
                {
                    foreach (LabTaskConditionType htype in hadReachList)
                    {
                        if (ctype == htype)
                        {
                            notReachList.Remove(ctype);
                        }
                    }
                }
            }
            // The sort decides which unmet condition MatchHero handles first: the one with the
            // lowest enum value.
            notReachList.Sort(ReachSort);
            return notReachList;
        }

        /// <summary>
        /// Unmet conditions seen by the previous MatchHero pass for the task being matched. It is
        /// static, so it is shared across every call and must be cleared before a new task starts.
        /// </summary>
        private static List<LabTaskConditionType> oldNotReachListTemp = new List<LabTaskConditionType>();

        /// <summary>
        /// 尝试匹配最大个数的英雄
        /// </summary>
        public static List<LabItemInfo> TryToMatchMaxHeros(List<HeroInfo> heros, List<LabItemInfo> infos)
        {
            oldNotReachListTemp.Clear();
            List<LabItemInfo> labList = new List<LabItemInfo>();
            foreach (LabItemInfo item in infos)
            {
                // Clearing per item stops one task's last unmet list from ending the next task's
                // matching on its very first pass.
                oldNotReachListTemp.Clear();
                // MatchHero appends to item.heroList, so heroes already listed count toward the
                // slots and conditions.
                MatchHero(heros, item);
                // Only tasks with every slot filled and taskState HAS_MATCH are kept. taskState is
                // read here and is never set by this class.
                if (item.heroList.Count == item.definition.heroSlot && item.taskState == LabTaskState.HAS_MATCH)
                {
                    foreach (uint hero in item.heroList)
                    {
                        // Removes the kept heroes from the caller's own list, so later tasks in
                        // this loop cannot reuse them and the caller sees the shrunken list.
                        heros.RemoveAll(p => p.uid == hero);
                    }
                    labList.Add(item);
                }
            }
            return labList;
        }

        /// <summary>
        /// Handles one condition per recursive pass. Example: needRank 5 is the only requirement
        /// and heroSlot is 2. Pass 1 finds unmet [HERO_RANK], stores a snapshot of count 1, and
        /// MatchHeroRank adds a hero of rank 5 or more. Pass 2 finds nothing unmet, so the else
        /// branch fills the one slot left. If no unused hero had reached rank 5, pass 2 would again
        /// see one unmet condition, equal to the snapshot, and clear the list.
        /// </summary>
        private static void MatchHero(List<HeroInfo> heros, LabItemInfo info)
        {
            List<LabTaskConditionType> hadReachCondition = GetHadReachCondition(info);
            List<LabTaskConditionType> notReachCondition = GetNotReachCondition(info);
            // An equal unmet count means the last picker added nothing. Each picker only adds
            // heroes that meet the condition it was called for, so a successful pick always lowers
            // the count.
            if (oldNotReachListTemp.Count == notReachCondition.Count && oldNotReachListTemp.Count > 0)
            {
                if (info.heroList != null)
                {
                    info.heroList.Clear();
                }
                return;
            }
            oldNotReachListTemp.Clear();
            for (int i = 0; i < notReachCondition.Count; i++)
            {
                oldNotReachListTemp.Add(notReachCondition[i]);
            }
            if (notReachCondition.Count > 0)
            {
                // Only the first unmet condition in sorted order gets a picker call in each pass;
                // each break stops the loop after that one call.
                for (int i = 0; i < notReachCondition.Count; i++)
                {
                    if (notReachCondition[i] == LabTaskConditionType.HERO_RANK)
                    {
                        MatchHeroRank(heros, info);
                        break;
                    }
                    else if (notReachCondition[i] == LabTaskConditionType.HERO_ADVANCE)
                    {
                        MatchHeroPro(heros, info);
                        break;
                    }
                    else if (notReachCondition[i] == LabTaskConditionType.HERO_CAMP1)
                    {
                        MatchHeroCamp1(heros, info);
                        break;
                    }
                    else if (notReachCondition[i] == LabTaskConditionType.HERO_CAMP2)
                    {
                        MatchHeroCamp2(heros, info);
                        break;
                    }
                }
                // Recursion depth is bounded. Each productive pass clears at least one of at most
                // four conditions, and an unproductive pass returns at the check above.
                MatchHero(heros, info);
            }
            else
            {
                // When all conditions are met, the remaining slots are filled with unused heroes
                // in HeroUtil.SortByRank order. Example: heroSlot 3 with one hero listed gives
                // surplus 2. If fewer than two unused heroes exist, the whole list is cleared, so
                // a task ends either fully staffed or empty.
                if (info.heroList.Count < info.definition.heroSlot)
                {
                    int surplus = (int)info.definition.heroSlot - info.heroList.Count;
                    // Sorts the caller's shared list in place, so later tasks, including the camp
                    // pickers, see it in this order.
                    heros.Sort(HeroUtil.SortByRank);
                    List<uint> tempList = new List<uint>();
                    foreach (HeroInfo item in heros)
                    {
                        if (!LabManager.IsUsed(item.uid))
                        {
                            tempList.Add(item.uid);
                            if (tempList.Count == surplus)
                            {
                                break;
                            }
                        }
                    }
                    if (tempList.Count == surplus)
                    {
                        info.heroList.AddRange(tempList);
                    }
                    else
                    {
                        if (info.heroList != null)
                        {
                            info.heroList.Clear();
                        }
                        return;
                    }
                }

                // Catches lists longer than heroSlot, which occur when the pickers added one hero
                // per condition for more conditions than there are slots.
                if (info.heroList.Count != info.definition.heroSlot)
                {
                    if (info.heroList != null)
                    {
                        info.heroList.Clear();
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Lists the conditions the task requires: one entry for each requirement whose value is
        /// above zero, in the fixed order rank, profession, camp1, camp2.
        /// </summary>
        private static List<LabTaskConditionType> SetConditionInfo(LabItemInfo info)
        {
            List<LabTaskConditionType> conditions = new List<LabTaskConditionType>();
            if (info.definition.needRank > 0)
            {
                conditions.Add(LabTaskConditionType.HERO_RANK);
            }
            if (info.definition.needPro > 0)
            {
                conditions.Add(LabTaskConditionType.HERO_ADVANCE);
            }
            if (info.definition.needCamp1 > 0)
            {
                conditions.Add(LabTaskConditionType.HERO_CAMP1);
            }
            if (info.definition.needCamp2 > 0)
            {
                conditions.Add(LabTaskConditionType.HERO_CAMP2);
            }
            return conditions;
        }

        /// <summary>
        /// Collects every requirement that each listed hero meets, so several heroes meeting the
        /// same one produce duplicates. Rank counts as met at or above needRank; profession and the
        /// camps count only on equality. Heroes that HeroManager cannot find are skipped, and a
        /// null heroList gives an empty list.
        /// </summary>
        private static List<LabTaskConditionType> GetHadReachCondition(LabItemInfo taskInfo)
        {
            List<LabTaskConditionType> conditions = new List<LabTaskConditionType>();
            if (taskInfo.heroList != null)
            {
                for (int i = 0; i < taskInfo.heroList.Count; i++)
                {
                    HeroInfo info = HeroManager.GetInfoByUid(taskInfo.heroList[i]);
                    if (info != null)
                    {
                        if (taskInfo.definition.needRank > 0 && info.rank >= taskInfo.definition.needRank)
                        {
                            conditions.Add(LabTaskConditionType.HERO_RANK);
                        }
                        if (taskInfo.definition.needPro > 0 && info.definition.profession == taskInfo.definition.needPro)
                        {
                            conditions.Add(LabTaskConditionType.HERO_ADVANCE);
                        }
                        if (taskInfo.definition.needCamp1 > 0 && info.definition.camp == taskInfo.definition.needCamp1)
                        {
                            conditions.Add(LabTaskConditionType.HERO_CAMP1);
                        }
                        if (taskInfo.definition.needCamp2 > 0 && info.definition.camp == taskInfo.definition.needCamp2)
                        {
                            conditions.Add(LabTaskConditionType.HERO_CAMP2);
                        }
                    }
                }
                conditions.Sort(ReachSort);
            }
            return conditions;
        }

        /// <summary>
        /// Adds at most one hero meeting needRank. It draws from the heroes with the smallest
        /// qualifying rank and prefers the one that also meets the most profession and camp
        /// requirements. Example: needRank 3 with unused ranks 5, 3, 4, 3 gives rank 3 and a pool
        /// of the two rank-3 heroes. If only the second matches needCamp1, it scores 1 and is
        /// added; otherwise the first is added.
        /// </summary>
        private static void MatchHeroRank(List<HeroInfo> heros, LabItemInfo info)
        {
            List<HeroInfo> heroList = heros;
            List<HeroInfo> heroPools = new List<HeroInfo>();
            if (heroList != null && heroList.Count > 0)
            {
                float rank = float.PositiveInfinity;
                for (int i = 0; i < heroList.Count; i++)
                {
                    if (!LabManager.IsUsed(heroList[i].uid))
                    {
                        if (heroList[i].rank >= info.definition.needRank)
                        {
                            if (heroList[i].rank < rank)
                            {
                                rank = heroList[i].rank;
                            }
                        }
                    }
                }
                List<HeroInfo> heroPool = heroList;
                // The pool is rebuilt from unused heroes with the chosen rank. If no hero
                // qualified, rank stays infinite and the pool is empty.
                for (int i = 0; i < heroPool.Count; i++)
                {
                    if (!LabManager.IsUsed(heroPool[i].uid) && heroPool[i].rank == rank)
                    {
                        heroPools.Add(heroPool[i]);
                    }
                }
                uint v = 0;
                // A freshly built HeroInfo marks that no hero has been chosen, and the uid <= 0
                // test below checks for it. Ties keep the earlier hero because the score
                // comparison is strict.
                HeroInfo max = new HeroInfo();
                for (int i = 0; i < heroPools.Count; i++)
                {
                    uint temp = 0;
                    if (info.definition.needPro > 0 && heroPools[i].definition.profession == info.definition.needPro)
                    {
                        temp++;
                    }
                    if (info.definition.needCamp1 > 0 && heroPools[i].definition.camp == info.definition.needCamp1)
                    {
                        temp++;
                    }
                    if (info.definition.needCamp2 > 0 && heroPools[i].definition.camp == info.definition.needCamp2)
                    {
                        temp++;
                    }
                    if (temp > v)
                    {
                        v = temp;
                        max = heroPools[i];
                    }
                }
                // No pool hero met any extra requirement, so the first pool hero is taken.
                if (heroPools.Count > 0 && max.uid <= 0)
                {
                    max = heroPools[0];
                }
                if (max.uid > 0)
                {
                    info.heroList.Add(max.uid);
                }
            }
        }

        /// <summary>
        /// Scores heroes the same way as MatchHeroRank, with two differences. The pool is every
        /// unused hero whose profession equals needPro, in list order, with no rank filter. Only
        /// the two camp requirements add to the score.
        /// </summary>
        private static void MatchHeroPro(List<HeroInfo> heros, LabItemInfo info)
        {
            List<HeroInfo> heroList = heros;
            List<HeroInfo> heroPools = new List<HeroInfo>();
            if (heroList != null && heroList.Count > 0)
            {
                for (int i = 0; i < heroList.Count; i++)
                {
                    if (!LabManager.IsUsed(heroList[i].uid))
                    {
                        if (heroList[i].definition.profession == info.definition.needPro)
                        {
                            heroPools.Add(heroList[i]);
                        }
                    }
                }
                uint v = 0;
                HeroInfo max = new HeroInfo();
                for (int i = 0; i < heroPools.Count; i++)
                {
                    uint temp = 0;
                    if (info.definition.needCamp1 > 0 && heroPools[i].definition.camp == info.definition.needCamp1)
                    {
                        temp++;
                    }
                    if (info.definition.needCamp2 > 0 && heroPools[i].definition.camp == info.definition.needCamp2)
                    {
                        temp++;
                    }
                    if (temp > v)
                    {
                        v = temp;
                        max = heroPools[i];
                    }
                }
                if (heroPools.Count > 0 && max.uid <= 0)
                {
                    max = heroPools[0];
                }
                if (max.uid > 0)
                {
                    info.heroList.Add(max.uid);
                }
            }
        }

        /// <summary>
        /// Adds the first unused hero, in the current list order, whose camp equals needCamp1,
        /// without scoring other requirements; it adds nothing if no hero matches. That order is
        /// rank order if an earlier task's fill step already sorted the shared list.
        /// </summary>
        private static void MatchHeroCamp1(List<HeroInfo> heros, LabItemInfo info)
        {
            List<HeroInfo> heroList = heros;
            if (heroList != null && heroList.Count > 0)
            {
                for (int i = 0; i < heroList.Count; i++)
                {
                    if (!LabManager.IsUsed(heroList[i].uid))
                    {
                        if (heroList[i].definition.camp == info.definition.needCamp1)
                        {
                            info.heroList.Add(heroList[i].uid);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works like MatchHeroCamp1 but compares camps against needCamp2.
        /// </summary>
        private static void MatchHeroCamp2(List<HeroInfo> heros, LabItemInfo info)
        {
            List<HeroInfo> heroList = heros;
            if (heroList != null && heroList.Count > 0)
            {
                for (int i = 0; i < heroList.Count; i++)
                {
                    if (!LabManager.IsUsed(heroList[i].uid))
                    {
                        if (heroList[i].definition.camp == info.definition.needCamp2)
                        {
                            info.heroList.Add(heroList[i].uid);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Orders conditions by ascending enum value; equal values compare as 0.
        /// </summary>
        private static int ReachSort(LabTaskConditionType a, LabTaskConditionType b)
        {
            if (a > b)
            {
                return 1;
            }
            if (a < b)
            {
                return -1;
            }
            return 0;
        }
    }
}
