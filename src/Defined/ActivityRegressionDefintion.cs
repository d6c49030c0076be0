/*
 * Defines a returning-player sub-activity with a creation-time limit, a last sign-in limit, a
 * claim duration and a reward item id. Create fills the shared child fields through
 * ActivityDefined, then reads the four numbers, converting each cell without checking whether its
 * lookup succeeded.
 */
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ActivityRegressionDefintion : BaseChildActivityDefinition
    {
        //玩家创角时间限制
        public uint creatTimeLimit;
        //最后签到天数限制
        public uint lastSigninLimit;
        //福利领取时间限制
        public uint duration;
        //奖励道具ID
        public uint itemId;

        /// <summary>
        /// Slot 0 is _limit, and slot 1 is 0 for a zero limit and 1 otherwise. For example, _limit
        /// 2 gives {2, 1}.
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

        public static ActivityRegressionDefintion Create(BS2Info bS2Info, int[] node)
        {
            var r = new ActivityRegressionDefintion();
            ActivityDefined.GetInstance().PhaseChildCommonXml(r, bS2Info, node);
            string str;
            // The same str variable is reused for every cell. Each value is converted right after
            // its own lookup, so the order of the pairs matters.
            bS2Info.TryGetValue(node, "creatTimeLimit", out str);
            r.creatTimeLimit = str.ToUInt32();
            bS2Info.TryGetValue(node, "lastSigninLimit", out str);
            r.lastSigninLimit = str.ToUInt32();
            bS2Info.TryGetValue(node, "duration", out str);
            r.duration = str.ToUInt32();
            bS2Info.TryGetValue(node, "itemId", out str);
            r.itemId = str.ToUInt32();
            return r;

        }
    }
}
