/*
 * Defines a redeem-code sub-activity. Create fills the shared child fields through ActivityDefined
 * and then stores the code text from the "code" cell. Only redeemCode is set by Create.
 */
using System;
using Qingame.Utils;
namespace Dalnoro.Defined
{
    public class ActivityRedeemCodeDefintion : BaseChildActivityDefinition
    {
        //活动资源图id
        public uint imgId;
        //兑换码
        public string redeemCode;
        //开始时间
        public DateTime startDt;
        //结束时间
        public DateTime endDt;
        //跳转表
        public uint gotoId;

        /// <summary>
        /// Slot 0 is _limit, and slot 1 is 1 only when _limit is non-zero. For example, 5 gives {5,
        /// 1}.
        /// </summary>
        public override int[] GetLimit()
        {
            _limitParams[0] = _limit;
            _limitParams[1] = (_limit == 0) ? 0 : 1;
            return _limitParams;
        }

        public override bool IsHaveAward(byte type, uint id)
        {
            return false;
        }

        public static ActivityRedeemCodeDefintion Create(BS2Info bS2Info, int[] node)
        {
            var r = new ActivityRedeemCodeDefintion();
            ActivityDefined.GetInstance().PhaseChildCommonXml(r, bS2Info, node);
            string str;
            bS2Info.TryGetValue(node, "code", out str);
            // A missing or empty code cell is stored as the string "0", so redeemCode is never
            // null or empty after Create.
            if (!string.IsNullOrEmpty(str))
            {
                r.redeemCode = str;
            }
            else
            {
                r.redeemCode = "0";
            }

            return r;

        }
    }
}
