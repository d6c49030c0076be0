/*
 * Builds a random-shop sub-activity from one config row. Create fills the shared child fields
 * through ActivityDefined. It then reads the purchase reward id, the VIP limit and the localized
 * names. Next it builds the cost and gain item lists, each from three parallel type/id/num cells.
 * It also reads the refresh cost and free-refresh settings, and finally lets ParseExtend read any
 * extra cells. IsHaveAward searches only the gain list.
 */
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ActivityRandomShopDefinition : BaseChildActivityDefinition
    {
        //获得
        public ActivityItemList getList;
        //消耗
        public ActivityItemList costList;
        //奖励Id
        public uint awardId;
        //vip等级限制
        public byte vipLimit;
        //商店名
        public string name;
        //消费额度描述 大于零显示
        public string rebateDes;
        //刷新花费物品
        public uint refreshCostId;
        //刷新消耗数量
        public uint refreshCostNum;
        //免费刷新次数
        public int freeRefreshTimes;

        /// <summary>
        /// Slot 0 gets _limit, and slot 1 is 0 when _limit is 0 and 1 otherwise. For example,
        /// _limit 3 gives {3, 1} and _limit 0 gives {0, 0}.
        /// </summary>
        public override int[] GetLimit()
        {
            _limitParams[0] = _limit;
            _limitParams[1] = (_limit == 0) ? 0 : 1;
            return _limitParams;
        }

        public override bool IsHaveAward(byte type, uint id)
        {
            // Looks only in the items the shop grants, never in the cost list. It answers false
            // when getList is null.
            return getList != null && getList.IsHaveAward(type, id);
        }

        public static ActivityRandomShopDefinition Create(BS2Info bS2Info, int[] node)
        {
            var r = new ActivityRandomShopDefinition();
            ActivityDefined.GetInstance().PhaseChildCommonXml(r, bS2Info, node);

            string objs;
            r.awardId = bS2Info.TryGetValue(node, "awardId", out objs) ? objs.ToUInt32() : 0;
            r.vipLimit = bS2Info.TryGetValue(node, "vipLimit", out objs) ? objs.ToByte() : (byte)0;
            // The cell holds a text key, and LangDefined.GetText turns it into the displayed name.
            r.name = bS2Info.TryGetValue(node, "name", out objs) ? LangDefined.GetText(objs) : string.Empty;

            // These TryGetValue results are not checked, so whatever each call leaves in objs is
            // passed straight to ActivityItemList.
            bS2Info.TryGetValue(node, "costTypes", out objs);
            string tt = objs;
            bS2Info.TryGetValue(node, "costIds", out objs);
            string ti = objs;
            bS2Info.TryGetValue(node, "costNums", out objs);
            string tn = objs;
            r.costList = new ActivityItemList(tt, ti, tn);

            // tt, ti and tn are reused for the gain list. costList already received the earlier
            // string references, so reassigning them does not change it.
            bS2Info.TryGetValue(node, "getTypes", out objs);
            tt = objs;
            bS2Info.TryGetValue(node, "getIds", out objs);
            ti = objs;
            bS2Info.TryGetValue(node, "getNums", out objs);
            tn = objs;
            r.getList = new ActivityItemList(tt, ti, tn);

            r.rebateDes = bS2Info.TryGetValue(node, "RebateDes", out objs) ? LangDefined.GetText(objs) : string.Empty;
            r.refreshCostId = bS2Info.TryGetValue(node, "refreshCostId", out objs) ? objs.ToUInt32() : 0;
            r.refreshCostNum = bS2Info.TryGetValue(node, "refreshCostNum", out objs) ? objs.ToUInt32() : 0;
            // The free refresh count is read from the cell named "freeRefleshTime".
            r.freeRefreshTimes = bS2Info.TryGetValue(node, "freeRefleshTime", out objs) ? objs.ToInt32() : 0;

            // Runs after every named field is set, as the last step before returning.
            r.ParseExtend(bS2Info, node);

            return r;
        }
    }
}
