/*
 * Builds a server-wide cumulative prize sub-activity. Create fills the shared child fields through
 * ActivityDefined and then reads the group, the para1 step target (stored as maxStep) and para3 as
 * longs. It finally builds the granted item list from the getTypes, getIds and getNums cells.
 * GetLimit always gives {1, 1}.
 */
using Qingame.Utils;
namespace Dalnoro.Defined
{
    public class ActivitySeverPilePrizeDefinition : BaseChildActivityDefinition
    {
        //group 活动分组 相同分组一个玩家只能领取一次
        public uint group;
        //para1 活动触发 1 任意达标， 2 累计值达标（可以多领几次）
        //累计多少个 或 任意达到几级
        public long maxStep;
        //获得道具
        public ActivityItemList getList;
        //para2 是否限制只能领取一次1是0否
        //para3 不为0表示需要检查vip等级
        public long para3;

        public override int[] GetLimit()
        {
            _limitParams[1] = 1;
            _limitParams[0] = 1;
            return _limitParams;
        }

        public override bool IsHaveAward(byte type, uint id)
        {
            return false;
        }

        public static ActivitySeverPilePrizeDefinition Create(BS2Info bS2Info, int[] node)
        {
            var r = new ActivitySeverPilePrizeDefinition();
            string str = null;
            ActivityDefined.GetInstance().PhaseChildCommonXml(r, bS2Info, node);
            bS2Info.TryGetValue(node, "group", out str);
            // None of these lookups is checked. Each conversion uses whatever its TryGetValue call
            // left in str.
            r.group = str.ToUInt32();
            bS2Info.TryGetValue(node, "para1", out str);
            r.maxStep = str.ToLong();
            bS2Info.TryGetValue(node, "para3", out str);
            r.para3 = str.ToLong();

            bS2Info.TryGetValue(node, "getTypes", out str);
            string tt = str;
            bS2Info.TryGetValue(node, "getIds", out str);
            string ti = str;
            bS2Info.TryGetValue(node, "getNums", out str);
            string tn = str;
            r.getList = new ActivityItemList(tt, ti, tn);
            return r;
        }
    }
}
