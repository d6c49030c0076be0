/*
 * Reads a consumption-refund sub-activity from one config node. The data covers which item is
 * consumed and how much, which item is refunded, and the refund ratios and their caps, all
 * converted from strings by the Qingame.Utils extensions. GetLimit reports {0, 0}, and IsHaveAward
 * always returns false.
 */
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ActivityConsumeDefinition : BaseChildActivityDefinition
    {
        /// <summary>
        /// 消耗品Id
        /// </summary>
        public uint consumeItemId;
        /// <summary>
        /// 消耗量
        /// </summary>
        public int consumeNum;
        /// <summary>
        /// 返还品Id
        /// </summary>
        public uint refundItemId;
        /// <summary>
        /// 返还比例
        /// </summary>
        public float ratio;
        /// <summary>
        /// 不参与累积消耗
        /// </summary>
        public float addRatio;
        /// <summary>
        /// 参与累积消耗的最大返还比例
        /// </summary>
        public float addRatioMax;
        /// <summary>
        /// 总计最大返还比例
        /// </summary>
        public float ratioMax;

        public override int[] GetLimit()
        {
            _limitParams[0] = 0;
            _limitParams[1] = 0;
            return _limitParams;
        }

        public override bool IsHaveAward(byte type, uint id)
        {
            return false;
        }

        public static ActivityConsumeDefinition Create(BS2Info bS2Info, int[] node)
        {
            ActivityConsumeDefinition activityConsumeDefinition = new ActivityConsumeDefinition();
            string extend;
            // The boolean result of each TryGetValue is discarded, so each field takes whatever
            // the conversion extension returns for the string written to extend. This differs from
            // definitions that fall back to 0 explicitly.
            bS2Info.TryGetValue(node, "consumeItemId", out extend);
            activityConsumeDefinition.consumeItemId = extend.ToUInt32();
            bS2Info.TryGetValue(node, "consumeNum", out extend);
            activityConsumeDefinition.consumeNum = extend.ToInt32();
            bS2Info.TryGetValue(node, "refundItemId", out extend);
            activityConsumeDefinition.refundItemId = extend.ToUInt32();
            bS2Info.TryGetValue(node, "ratio", out extend);
            activityConsumeDefinition.ratio = extend.ToFloat();
            bS2Info.TryGetValue(node, "addRatio", out extend);
            activityConsumeDefinition.addRatio = extend.ToFloat();
            bS2Info.TryGetValue(node, "addRatioMax", out extend);
            activityConsumeDefinition.addRatioMax = extend.ToFloat();
            bS2Info.TryGetValue(node, "ratioMax", out extend);
            activityConsumeDefinition.ratioMax = extend.ToFloat();
            // Hands the same node to the base ParseExtend, which subclasses can override;
            // ActivityDayPilePayDefinition makes it a no-op.
            activityConsumeDefinition.ParseExtend(bS2Info, node);
            return activityConsumeDefinition;
        }
    }
}
