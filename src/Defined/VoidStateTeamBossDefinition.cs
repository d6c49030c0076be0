/*
 * Parses one boss stage row: a stage id, a type, cost id and amount, remaining tries, a minimum
 * level, and the drop list. Each key is read and converted in turn, then the three item strings
 * are handed raw to ActivityItemList.
 */
using Qingame.Utils;
namespace Dalnoro.Defined
{
    public class VoidStateTeamBossDefinition
    {
        #region field and method
        public uint levelId; // 关卡id
        byte type; // 副本类型
        public uint costId; // 消耗id  0-体力，1-精力
        public uint costNum; // 消耗数量
        public ActivityItemList getList; // boss死亡获取物品
        public uint leftTime; // 剩余次数
        public uint minLevel; // 最小等级，

        public static VoidStateTeamBossDefinition Create(BS2Info bS2Info, int[] node)
        {
            VoidStateTeamBossDefinition defIns = new VoidStateTeamBossDefinition();

            bS2Info.TryGetValue(node, "levelId", out string value);
            defIns.levelId = value.ToUInt32();

            bS2Info.TryGetValue(node, "type", out value);
            defIns.type = value.ToByte();

            bS2Info.TryGetValue(node, "costId", out value);
            defIns.costId = value.ToUInt32();

            bS2Info.TryGetValue(node, "costNum", out value);
            defIns.costNum = value.ToUInt32();

            bS2Info.TryGetValue(node, "leftTime", out value);
            defIns.leftTime = value.ToUInt32();

            // VoidStateTeamBossDefined groups display entries by this value; it comes from the
            // same field that VoidStateTeamBosslvDefinition reads into its own minLevel.
            bS2Info.TryGetValue(node, "minLevel", out value);
            defIns.minLevel = value.ToUInt32();

            bS2Info.TryGetValue(node, "itemType", out value);
            // The item type, id and number strings are kept unparsed here; splitting and pairing
            // them is left to the ActivityItemList constructor.
            string itemType = value; // 物品类型
            bS2Info.TryGetValue(node, "itemId", out value);
            string itemId = value; // 物品ID
            bS2Info.TryGetValue(node, "itemNum", out value);
            string itemNum = value; // 物品数量

            defIns.getList = new ActivityItemList(itemType, itemId, itemNum);

            return defIns;
        }
        #endregion
    }
}
