/*
 * Defines a quick-challenge sub-activity that has a free count and a purchasable count. Create
 * fills the shared fields through ActivityDefined and then reads freeTimes and buyTimes,
 * defaulting each to 0 when its cell is missing.
 */
using Qingame.Utils;
namespace Dalnoro.Defined
{
    public class ActivityQuickChallengeDefintion : BaseChildActivityDefinition
    {
        //免费次数
        public int freeTimes;
        //购买次数
        public int buyTimes;

        /// <summary>
        /// Returns the inherited limit array unchanged, whatever values it already holds.
        /// </summary>
        public override int[] GetLimit()
        {
            return _limitParams;
        }

        public override bool IsHaveAward(byte type, uint id)
        {
            return false;
        }

        public static ActivityQuickChallengeDefintion Create(BS2Info bS2Info, int[] node)
        {
            var r = new ActivityQuickChallengeDefintion();
            ActivityDefined.GetInstance().PhaseChildCommonXml(r, bS2Info, node);
            string objs;
            r.freeTimes = bS2Info.TryGetValue(node, "freeTimes", out objs) ? objs.ToInt32() : 0;
            r.buyTimes = bS2Info.TryGetValue(node, "buyTimes", out objs) ? objs.ToInt32() : 0;

            return r;

        }
    }
}
