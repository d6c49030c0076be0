/*
 * Holds a cumulative-days top-up tier: the pay amount, the day tier, the currency-board group, an
 * award list, a mail id and a tran value. GetLimit reports {1, 1}.
 */
using Qingame.Utils;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class ActivityDayPilePayDefinition : BaseChildActivityDefinition
    {
        public int payNum;
        public int pileDay;//档次
        public int group;//货币榜
        public List<AwardInfoDefinition> awards;
        public uint tran;
        public uint mailId;

        public override int[] GetLimit()
        {
            _limitParams[0] = 1;
            _limitParams[1] = 1;

            return _limitParams;
        }

        public override bool IsHaveAward(byte type, uint id)
        {
            return false;
        }

        /// <summary>
        /// Overridden as an empty method, so calling ParseExtend on this type reads nothing from
        /// the node.
        /// </summary>
        public override void ParseExtend(BS2Info bS2Info, int[] node)
        {

        }
    }
}
