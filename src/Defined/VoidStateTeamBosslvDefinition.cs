/*
 * Reads the boss display entry for a minimum-level tier: the level key, a boss name and an icon
 * id.
 */
using Qingame.Utils;
namespace Dalnoro.Defined
{
    public class VoidStateTeamBosslvDefinition
    {
        public uint minLevel; // 最小等级，
        public string bossName; // boss名
        public uint iconId; // boss头像

        public static VoidStateTeamBosslvDefinition Create(BS2Info bS2Info, int[] node)
        {
            VoidStateTeamBosslvDefinition defIns = new VoidStateTeamBosslvDefinition();

            bS2Info.TryGetValue(node, "minLevel", out string value);
            defIns.minLevel = value.ToUInt32();
            bS2Info.TryGetValue(node, "bossName", out value);
            // The stored name is the text LangDefined.GetText returned during parsing, not the raw
            // key.
            defIns.bossName = LangDefined.GetText(value);
            bS2Info.TryGetValue(node, "iconId", out value);
            defIns.iconId = value.ToUInt32();

            return defIns;
        }
    }
}
