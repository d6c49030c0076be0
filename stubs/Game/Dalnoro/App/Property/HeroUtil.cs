// Stand-in for the client's HeroUtil: hero attribute lists shown on labels, level caps and rank order.
using System.Collections.Generic;
using Dalnoro.App.Unit;
using Dalnoro.Defined;
using Qingame.Collections;

namespace Dalnoro.App.Property
{
    public static class HeroUtil
    {
        // Attribute keys in display order; the hot-fix sets it at start.
        public static string[] heroShow;

        // The main hero panel's keys: the first four of the hot-fix's display order.
        public static string[] MainHeroShow = new[] { "hp", "atk", "def", "speed" };

        public static void GetHeroProDes(List<UILabel> nameList, List<UILabel> valueList, UnitParam param, string[] show)
        {
            GetHeroProDes(nameList, valueList, show, UnitAttributeUtil.CreateFixedAttribute(param));
        }

        // Label i shows attribute show[i]: its name on nameList, its value on valueList.
        public static void GetHeroProDes(List<UILabel> nameList, List<UILabel> valueList, string[] show, DoubleTable attrs)
        {
            if (show == null || attrs == null)
            {
                return;
            }
            AttributeDefined defined = AttributeDefined.GetInstance();
            for (int i = 0; i < show.Length; i++)
            {
                if (nameList != null && i < nameList.Count && nameList[i] != null)
                {
                    nameList[i].text = defined.GetName(show[i]);
                }
                if (valueList != null && i < valueList.Count && valueList[i] != null)
                {
                    valueList[i].text = defined.GetShowValue(defined.GetAttributeDefinition(show[i]), attrs.GetValue(show[i]));
                }
            }
        }

        // What each attribute gained from oldAttrs to newAttrs.
        public static DoubleTable GetHeroAttrChange(DoubleTable newAttrs, DoubleTable oldAttrs)
        {
            DoubleTable change = new DoubleTable();
            foreach (KeyValuePair<string, double> kv in newAttrs.source)
            {
                change.SetValue(kv.Key, kv.Value - oldAttrs.GetValue(kv.Key));
            }
            foreach (KeyValuePair<string, double> kv in oldAttrs.source)
            {
                if (!newAttrs.source.ContainsKey(kv.Key))
                {
                    change.SetValue(kv.Key, -kv.Value);
                }
            }
            return change;
        }

        // The level the hero can reach now; capByAdvance tells that an advance must come first.
        public static uint GetHeroMaxLevel(HeroInfo info, out bool capByAdvance)
        {
            capByAdvance = false;
            HeroUpgradeDefined defined = HeroUpgradeDefined.GetInstance();
            HeroRankUpDefinition rankDef = info.rankDef ?? defined.GetRankUpDef(info.unitId, info.rank);
            uint rankMax = rankDef != null ? (uint)rankDef.levelMax : info.level;
            HeroAdvancedDefinition current = defined.GetAdvancedDefinition(info.unitId, info.advanced);
            if (current != null && defined.GetAdvancedDefinition(info.unitId, (uint)info.advanced + 1) != null
                && current.advanceLevel >= 0 && (uint)current.advanceLevel < rankMax)
            {
                capByAdvance = true;
                return (uint)current.advanceLevel;
            }
            return rankMax;
        }

        // The advance stage as the UI numbers it.
        public static int GetShowAdvanced(byte advanced)
        {
            return advanced;
        }

        // Higher rank first, then higher level, then lower unit id.
        public static int SortByRank(HeroInfo a, HeroInfo b)
        {
            if (a.rank != b.rank)
            {
                return b.rank.CompareTo(a.rank);
            }
            if (a.level != b.level)
            {
                return b.level.CompareTo(a.level);
            }
            return a.unitId.CompareTo(b.unitId);
        }
    }
}
