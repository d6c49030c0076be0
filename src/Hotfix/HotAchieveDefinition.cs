/*
 * Replaces AchieveDefinition.ParseExtend. It copies five config fields into def.passHotData as raw
 * strings: the three invite reward fields under shorter keys (inviteType, inviteId, inviteNum),
 * and privilegeAwardId and clearTime under their own names.
 */
using Qingame.Utils;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.Utils;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(Dalnoro.Defined.AchieveDefinition))]
    class HotAchieveDefinition
    {
        [ReplaceFunction]
        static void ParseExtend(Dalnoro.Defined.AchieveDefinition def, BS2Info bS2Info, int[] node)
        {
            string value;
            // Nothing is parsed here; readers of passHotData must convert these strings
            // themselves.
            bS2Info.TryGetValue(node, "inviteRewardType", out value);
            def.passHotData["inviteType"] = value;
            bS2Info.TryGetValue(node, "inviteRewardId", out value);
            def.passHotData["inviteId"] = value;
            bS2Info.TryGetValue(node, "inviteRewardNum", out value);
            def.passHotData["inviteNum"] = value;

            bS2Info.TryGetValue(node, "privilegeAwardId", out value);
            def.passHotData["privilegeAwardId"] = value;

            bS2Info.TryGetValue(node, "clearTime", out value);
            def.passHotData["clearTime"] = value;
        }
    }
}
