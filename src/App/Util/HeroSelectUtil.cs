/*
 * Orders heroes for selection lists. RepeatCounter resets the extra dictionary on every hero
 * HeroManager holds, counts SSR and UR copies by definition id, and stores each count under
 * "line". It then passes per-hero sort keys to HotfixSortUtil. SortHeroInfo reads the same
 * "isSelect" and "line" entries, so it relies on those dictionaries being filled first.
 * SortCustomInfo puts entries that hold a hero ahead of those that don't.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using Dalnoro.Defined;
using Dalnoro.App.Property;
using Dalnoro.App.Utils;
using Dalnoro.Hotfix;
using Dalnoro.App.UI;

namespace Dalnoro.App.Util
{
    class HeroSelectUtil
    {
        /// <summary>
        /// Comparison for List.Sort. Heroes with an extra dictionary come before those without.
        /// Ties are then broken by: selected first, camp ascending, higher copy count first, then
        /// definition id, level and uid ascending. A missing key converts to 0.
        /// </summary>
        public static int SortHeroInfo(HeroInfo X, HeroInfo Y)
        {
            UnitDefinition XDef = X.definition;
            UnitDefinition YDef = Y.definition;

            //空数据都排到后面
            if (X.emptyHotObject == null && Y.emptyHotObject != null)
            {
                return 1;
            }
            if (X.emptyHotObject != null && Y.emptyHotObject == null)
            {
                return -1;
            }

            object XIsSelect = null;
            object YIsSelect = null;
            // Reached only when both dictionaries are non-null or both are null. Both null leaves
            // the values null.
            X.emptyHotObject?.TryGetValue("isSelect", out XIsSelect);
            Y.emptyHotObject?.TryGetValue("isSelect", out YIsSelect);
            var x1 = Convert.ToInt32(XIsSelect);
            var y1 = Convert.ToInt32(YIsSelect);
            if (x1 > y1)
            {
                return -1;
            }
            if (x1 < y1)
            {
                return 1;
            }

            //阵营从小到大排列
            if (XDef.camp > YDef.camp)
            {
                return 1;
            }
            if (XDef.camp < YDef.camp)
            {
                return -1;
            }

            object X1 = null;
            object Y1 = null;
            // Two copies of one SSR hero give "line" 2 on each, so they sort before a single copy
            // (1) or a hero with no entry (0).
            X.emptyHotObject?.TryGetValue("line", out X1);
            Y.emptyHotObject?.TryGetValue("line", out Y1);
            x1 = Convert.ToInt32(X1);
            y1 = Convert.ToInt32(Y1);
            //名将单独排列
            if (x1 > y1)
            {
                return -1;
            }
            if (x1 < y1)
            {
                return 1;
            }

            //id从小到大排序
            if (XDef.id > YDef.id)
            {
                return 1;
            }
            if (XDef.id < YDef.id)
            {
                return -1;
            }

            //等级从小到大排列
            if (X.level > Y.level)
            {
                return 1;
            }
            if (X.level < Y.level)
            {
                return -1;
            }

            //配置表主键从小到大
            if (X.uid > Y.uid)
            {
                return 1;
            }
            if (X.uid < Y.uid)
            {
                return -1;
            }
            return 0;
        }
        
        /// <summary>
        /// Null entries go last. Among non-null entries, those whose "heroInfo" value is a HeroInfo
        /// come first. Two entries that both have a hero, or both lack one, compare equal.
        /// </summary>
        public static int SortCustomInfo(HotfixCurrencyLoopBaseInfo X, HotfixCurrencyLoopBaseInfo Y)
        {
            //空数据都排到后面
            if (X == null && Y == null)
            {
                return 0;
            }
            if (X != null && Y == null)
            {
                return -1;
            }
            if (X == null && Y != null)
            {
                return 1;
            }
            var heroInfo1 = X.hotfixExtendedDict["heroInfo"] as HeroInfo;
            var heroInfo2 = Y.hotfixExtendedDict["heroInfo"] as HeroInfo;
            //空数据都排到后面
            if (heroInfo1 != null && heroInfo2 == null)
            {
                return -1;
            }
            if (heroInfo1 == null && heroInfo2 != null)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Reset runs before the empty-list check, so even an empty or null list clears every
        /// managed hero's dictionary.
        /// </summary>
        public static void RepeatCounter(List<HeroInfo> list)
        {
            HeroSelectUtil.Reset();
            if (list == null || list.Count <= 0)
            {
                return;
            }
            //武将的计数
            Dictionary<uint, int> dic = new Dictionary<uint, int>();
            for (int i = 0; i < list.Count; i++)
            {
                HeroInfo heroInfo = list[i];
                if (heroInfo.definition.rank == (int)Rank.SSR || heroInfo.definition.rank == (int)Rank.UR)
                {
                    if (dic.ContainsKey(heroInfo.definition.id))
                    {
                        dic[heroInfo.definition.id] += 1;
                    }
                    else
                    {
                        dic[heroInfo.definition.id] = 1;
                    }
                    // Creates the dictionary only for counted ranks, so the second pass can write
                    // "line" into it.
                    if (heroInfo.emptyHotObject == null)
                    {
                        heroInfo.emptyHotObject = new Dictionary<string, object>();
                    }
                }
            }

            for (int i = 0; i < list.Count; i++)
            {
                HeroInfo heroInfo = list[i];
                if (heroInfo.definition.rank == (int)Rank.SSR || heroInfo.definition.rank == (int)Rank.UR)
                {
                    if (dic.ContainsKey(heroInfo.definition.id))
                    {
                        heroInfo.emptyHotObject["line"] = dic[heroInfo.definition.id];
                    }
                }
            }
            // Builds sort records: parameter1 is the copy count, parameter2 the selected flag,
            // then camp, definition id and level, with the hero kept in obj. Heroes without a
            // dictionary leave the first two parameters unset.
            List<HotfixSortUtilInfo> tmp = new List<HotfixSortUtilInfo>();
            for (int i = 0; i < list.Count; i++)
            {
                HotfixSortUtilInfo info = new HotfixSortUtilInfo();
                HeroInfo heroInfo = list[i];
                if (heroInfo.emptyHotObject != null)
                {
                    object XIsSelect;
                    heroInfo.emptyHotObject.TryGetValue("line", out XIsSelect);
                    info.parameter1 = Convert.ToInt32(XIsSelect);
                    heroInfo.emptyHotObject.TryGetValue("isSelect", out XIsSelect);
                    info.parameter2 = Convert.ToInt32(XIsSelect);
                }
                info.parameter3 = heroInfo.definition.camp;
                info.parameter4 = heroInfo.definition.id;
                info.parameter5 = heroInfo.level;
                info.obj = heroInfo;
                tmp.Add(info);
            }
            HotfixSortUtil.HotfixSortUtil5(tmp, (int)31);
        }

        /// <summary>
        /// Replaces the extra dictionary on every hero HeroManager returns, which discards earlier
        /// "line" and "isSelect" values. Heroes that are passed to RepeatCounter but are not held
        /// by HeroManager are not reset.
        /// </summary>
        public static void Reset()
        {
            List<HeroInfo> heroList = HeroManager.GetList();
            if (heroList == null || heroList.Count <= 0)
            {
                return;
            }
            for (int i = 0; i < heroList.Count; i++)
            {
                heroList[i].emptyHotObject = new Dictionary<string, object>();
            }
        }
    }
}
