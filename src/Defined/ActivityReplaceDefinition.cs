/*
 * Builds a sub-activity that excludes or replaces others within a group, together with its
 * replacement costs. Create reads the type (1 or 2, matching Exclusion and Mutual), the group, a
 * localized group description, the comma list of target ids and an item cost list. It also stores
 * five raw hero cells in an ActivityReplaceCostDefinition. That class turns them into
 * ActivityReplaceHeroDefinition entries only when its list property is first read, and then drops
 * the raw strings.
 */
using System.Collections.Generic;
using Qingame.Utils;
namespace Dalnoro.Defined
{
    //互斥与排斥的子活动
    public class ActivityReplaceDefinition : BaseChildActivityDefinition
    {
        /// <summary>
        /// These are the two values the type field is compared against.
        /// </summary>
        public static byte Exclusion = 1;//排斥
        public static byte Mutual = 2;//互斥

        //类型 排斥1或互斥2
        public byte type;
        //活动分组 活动开启后同一个活动id下 group相同者，只会有一个开启
        public uint group;

        public uint[] targetId;
        //替换的价格
        public ActivityItemList cost;
        //替换武将的价格
        public ActivityReplaceCostDefinition heroCost;

        public string groupDes;

        /// <summary>
        /// Slot 1 is always 1, and slot 0 carries _limit. For example, _limit 0 gives {0, 1}.
        /// </summary>
        public override int[] GetLimit()
        {
            _limitParams[0] = _limit;
            _limitParams[1] = 1;
            return _limitParams;
        }

        public override bool IsHaveAward(byte type, uint id)
        {
            return false;
        }

        public static ActivityReplaceDefinition Create(BS2Info bS2Info, int[] node)
        {
            var r = new ActivityReplaceDefinition();
            ActivityDefined.GetInstance().PhaseChildCommonXml(r, bS2Info, node);
            string str = null;

            bS2Info.TryGetValue(node, "type", out str);
            r.type = str.ToByte();

            bS2Info.TryGetValue(node, "group", out str);
            r.group = str.ToUInt32();

            bS2Info.TryGetValue(node, "groupDes", out str);
            // groupDes stores the localized text, not the key read from the cell.
            r.groupDes = LangDefined.GetText(str);

            bS2Info.TryGetValue(node, "targetId", out str);
            r.targetId = str.ToUintArray(',');

            // The five hero cells are parallel comma lists; position i across them describes one
            // hero cost entry.
            bS2Info.TryGetValue(node, "heroIds", out str);
            string hIds = str;
            bS2Info.TryGetValue(node, "heroPros", out str);
            string hPros = str;
            bS2Info.TryGetValue(node, "heroCamps", out str);
            string hCamps = str;
            bS2Info.TryGetValue(node, "heroRanks", out str);
            string hRanks = str;

            bS2Info.TryGetValue(node, "heroCosts", out str);
            string hCosts = str;

            // The hero strings are kept raw here and parsed only when heroCost.list is first read.
            r.heroCost = new ActivityReplaceCostDefinition(hIds, hPros, hCamps, hRanks, hCosts);

            bS2Info.TryGetValue(node, "costTypes", out str);
            string costTypes = str;
            bS2Info.TryGetValue(node, "costIds", out str);
            string costIds = str;
            bS2Info.TryGetValue(node, "costNums", out str);
            string costNums = str;

            r.cost = new ActivityItemList(costTypes, costIds, costNums);

            return r;
        }
    }

    public class ActivityReplaceCostDefinition
    {
        public string heroIds_str;
        public string heroPros_str;
        public string heroCamps_str;
        public string heroRanks_str;
        public string heroCosts_str;

        private List<ActivityReplaceHeroDefinition> _list;

        /// <summary>
        /// The list is built once, on the first read. Later reads return the same list object,
        /// because _list is no longer null.
        /// </summary>
        public List<ActivityReplaceHeroDefinition> list
        {
            get
            {
                if (_list == null)
                {
                    _list = new List<ActivityReplaceHeroDefinition>();

                    uint[] hids = heroIds_str.ToUintArray(',');
                    byte[] hpros = heroPros_str.ToByteArray(',');
                    byte[] hcamps = heroCamps_str.ToByteArray(',');
                    byte[] hranks = heroRanks_str.ToByteArray(',');
                    uint[] hcosts = heroCosts_str.ToUintArray(',');

                    // Entries are built only when all five arrays exist and have the same length.
                    // For example, 3 ids with only 2 costs yields an empty list, not a partial
                    // one. The list is therefore never null after the first read.
                    if (hids != null && hpros != null && hcamps != null && hranks != null && hcosts != null &&
                        hids.Length == hpros.Length && hpros.Length == hcamps.Length && hcamps.Length == hranks.Length && hranks.Length == hcosts.Length)
                    {
                        for (int i = 0; i < hids.Length; i++)
                        {
                            var d = new ActivityReplaceHeroDefinition(hids[i], hpros[i], hcamps[i], hranks[i], hcosts[i]);
                            _list.Add(d);
                        }
                    }

                    //释放内存
                    heroIds_str = null;
                    // The raw strings are cleared whether or not parsing produced any entries, so
                    // the data cannot be parsed again later.
                    heroPros_str = null;
                    heroCamps_str = null;
                    heroRanks_str = null;
                    heroCosts_str = null;
                }

                return _list;
            }
        }

        public ActivityReplaceCostDefinition(string heroIds, string heroPros, string heroCamps, string heroRanks, string heroCosts)
        {
            heroIds_str = heroIds;
            heroPros_str = heroPros;
            heroCamps_str = heroCamps;
            heroRanks_str = heroRanks;
            heroCosts_str = heroCosts;
        }
    }

    /// <summary>
    /// Holds one replaceable hero's id, pro, camp and rank bytes, plus the cost amount num.
    /// </summary>
    public class ActivityReplaceHeroDefinition
    {
        public uint heroId;
        public byte pro;
        public byte camp;
        public byte rank;
        public uint num;

        public ActivityReplaceHeroDefinition(uint heroId, byte pro, byte camp, byte rank, uint num)
        {
            this.heroId = heroId;
            this.pro = pro;
            this.camp = camp;
            this.rank = rank;
            this.num = num;
        }
    }
}
