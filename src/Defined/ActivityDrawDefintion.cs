/*
 * Parses a draw sub-activity after PhaseChildCommonXml. The cost and a custom drop list are each
 * built into an ActivityItemList from three type, id and count keys. The reward bounds, drop
 * package id and layer are single numbers, and ParseExtend then reads from the same node.
 * IsHaveAward always returns false.
 */
using Qingame.Utils;
using Dalnoro;
using Dalnoro.Module;

namespace Dalnoro.Defined
{
    public class ActivityDrawDefintion : BaseChildActivityDefinition
    {
        //消耗
        public ActivityItemList cost;
        //关卡档位
        public int layer;
        //奖励下限
        public int minTimes;
        //奖励上限
        public int maxTimes;
        //掉落包
        public uint dropId;
        //自定义掉落
        public ActivityItemList costom;

        public override int[] GetLimit()
        {
            // Creates {0, 0} only when the array is null and never overwrites existing entries, so
            // an existing array is returned unchanged.
            if (_limitParams == null)
            {
                _limitParams = new int[] { 0, 0 };
            }
            return _limitParams;
        }

        public override bool IsHaveAward(byte type, uint id)
        {
            return false;
        }

        public static ActivityDrawDefintion Create(BS2Info bS2Info, int[] node)
        {
            ActivityDrawDefintion activityDrawDefintion = new ActivityDrawDefintion();
            ActivityDefined.GetInstance().PhaseChildCommonXml(activityDrawDefintion, bS2Info, node);
            string extend;

            // extend is overwritten by each lookup, so each string is copied to its own local
            // before the next key is read.
            bS2Info.TryGetValue(node, "costType", out extend);
            string cType = extend;
            bS2Info.TryGetValue(node, "costId", out extend);
            string cId = extend;
            bS2Info.TryGetValue(node, "costNum", out extend);
            string cNum = extend;
            activityDrawDefintion.cost = new ActivityItemList(cType, cId, cNum);
            bS2Info.TryGetValue(node, "minTimes", out extend);
            activityDrawDefintion.minTimes = extend.ToInt32();
            bS2Info.TryGetValue(node, "maxTimes", out extend);
            activityDrawDefintion.maxTimes = extend.ToInt32();
            bS2Info.TryGetValue(node, "dropId", out extend);
            activityDrawDefintion.dropId = extend.ToUInt32();
            bS2Info.TryGetValue(node, "layer", out extend);
            activityDrawDefintion.layer = extend.ToInt32();
            // The custom list is read from customTypes, customIds and customNums and is stored in
            // the field named costom.
            bS2Info.TryGetValue(node, "customTypes", out extend);
            string customTypes = extend;
            bS2Info.TryGetValue(node, "customIds", out extend);
            string customIds = extend;
            bS2Info.TryGetValue(node, "customNums", out extend);
            string customNums = extend;
            activityDrawDefintion.costom = new ActivityItemList(customTypes, customIds, customNums);
            activityDrawDefintion.ParseExtend(bS2Info, node);
            return activityDrawDefintion;
        }


    }
}
