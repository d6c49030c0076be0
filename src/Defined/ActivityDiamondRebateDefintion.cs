/*
 * Parses a diamond-rebate sub-activity after PhaseChildCommonXml fills the shared fields. The tier
 * amounts, rebate ratios, return days and return ratios are read as comma lists, and the extra
 * days and mail id as single numbers. A missing key leaves its array null or its number 0, and
 * ParseExtend reads from the same node last. GetLimit reports {0, 0}.
 */
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ActivityDiamondRebateDefintion : BaseChildActivityDefinition
    {
        /// <summary>
        /// 累计充值额度
        /// </summary>
        public uint[] payNum;

        /// <summary>
        /// 返利比例
        /// </summary>
        public float[] rebate;

        /// <summary>
        /// 额外结算时间/天
        /// </summary>
        public uint addLastDay;
        /// <summary>
        /// 可返还档次天数
        /// </summary>
        public uint[] returnDay;

        /// <summary>
        /// 可返还比例
        /// </summary>
        public float[] returnRebate;

        public uint mailId;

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

        public static ActivityDiamondRebateDefintion Create(BS2Info bS2Info, int[] node)
        {
            ActivityDiamondRebateDefintion activityDiamondRebateDefintion = new ActivityDiamondRebateDefintion();
            ActivityDefined.GetInstance().PhaseChildCommonXml(activityDiamondRebateDefintion, bS2Info, node);
            string extend;
            // Field names and keys differ here: payNum comes from the payGear key, addLastDay from
            // day, and mailId from mail.
            activityDiamondRebateDefintion.payNum = bS2Info.TryGetValue(node, "payGear", out extend) ? extend.ToUintArray(',') : null;
            activityDiamondRebateDefintion.rebate = bS2Info.TryGetValue(node, "rebate", out extend) ? extend.ToFloatArray(',') : null;
            activityDiamondRebateDefintion.addLastDay = bS2Info.TryGetValue(node, "day", out extend) ? extend.ToUInt32() : 0;
            // returnDay and returnRebate are stored exactly as converted; any pairing by index is
            // left to the code that reads them.
            activityDiamondRebateDefintion.returnDay = bS2Info.TryGetValue(node, "returnDay", out extend) ? extend.ToUintArray(',') : null;
            activityDiamondRebateDefintion.returnRebate = bS2Info.TryGetValue(node, "returnRebate", out extend) ? extend.ToFloatArray(',') : null;
            activityDiamondRebateDefintion.mailId = bS2Info.TryGetValue(node, "mail", out extend) ? extend.ToUInt32() : 0;
            activityDiamondRebateDefintion.ParseExtend(bS2Info, node);
            return activityDiamondRebateDefintion;
        }
    }
}
