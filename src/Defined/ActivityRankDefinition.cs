/*
 * Defines one rank-reward band of an activity: the start and end positions, a mail id, an item id
 * and ratio, a minimum score and two reward lists. Create fills the shared child fields first. It
 * builds getList from the cells ending in 1 and getList2 from the cells ending in 2, then converts
 * the numeric cells without checking whether each lookup succeeded.
 */
using Qingame.Utils;
namespace Dalnoro.Defined
{
    public class ActivityRankDefinition : BaseChildActivityDefinition
    {
        public uint start;
        public uint end;
        public uint mailId;
        public uint type;//desid
        public uint itemId;
        public uint itemRatio;
        public uint minScore;
        public ActivityItemList getList;
        public ActivityItemList getList2;

        public static ActivityRankDefinition Create(BS2Info dict, int[]node)
        {
            ActivityRankDefinition def = new ActivityRankDefinition();
            ActivityDefined.GetInstance().PhaseChildCommonXml(def, dict, node);

            // Each list is built from three parallel cells (types, ids, nums), which
            // ActivityItemList receives as raw strings.
            dict.TryGetValue(node, "getTypes1", out var gtStr);
            dict.TryGetValue(node, "getIds1", out var giStr);
            dict.TryGetValue(node, "getNums1", out var gnStr);

            def.getList = new ActivityItemList(gtStr, giStr, gnStr);

            dict.TryGetValue(node, "getTypes2", out var gt2Str);
            dict.TryGetValue(node, "getIds2", out var gi2Str);
            dict.TryGetValue(node, "getNums2", out var gn2Str);

            def.getList2 = new ActivityItemList(gt2Str, gi2Str, gn2Str);

            // The return value of TryGetValue is ignored here, so the conversion runs on whatever
            // the lookup left in the out variable.
            dict.TryGetValue(node, "start", out var startStr);
            def.start = startStr.ToUInt32();
            dict.TryGetValue(node, "end", out var endStr);
            def.end = endStr.ToUInt32();
            dict.TryGetValue(node, "itemId", out var itemIdStr);
            def.itemId = itemIdStr.ToUInt32();
            dict.TryGetValue(node, "mailId", out var mIdStr);
            def.mailId = mIdStr.ToUInt32();
            dict.TryGetValue(node, "type", out var pStr);
            def.type = pStr.ToUInt32();

            dict.TryGetValue(node, "itemRatio", out var ratioStr);
            def.itemRatio = ratioStr.ToUInt32();
            dict.TryGetValue(node, "minScore", out var scoreStr);
            def.minScore = scoreStr.ToUInt32();

            return def;
        }

        /// <summary>
        /// Unlike its sibling classes, this replaces _limitParams with a new array on each call, so
        /// arrays returned earlier are not overwritten. The result is always {1, 1}.
        /// </summary>
        public override int[] GetLimit()
        {
            _limitParams = new int[2];
            _limitParams[0] = 1;
            _limitParams[1] = 1;
            return _limitParams;
        }

        public override bool IsHaveAward(byte type, uint id)
        {
            return false;
        }
    }
}
