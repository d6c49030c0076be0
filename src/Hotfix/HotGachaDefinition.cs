/*
 * Stores the activityId and activityGroup config strings of each gacha definition in its
 * passHotData. HotGachaNewTabIconItem.Init later splits them into comma-separated lists that are
 * paired by position.
 */
using Qingame.Utils;
using wxb;

namespace Dalnoro.Hotfix
{
    using Dalnoro.Defined;

    [AutoInitAndRelease]
    [ReplaceType(typeof(GachaDefinition))]
    public class HotGachaDefinition
    {
        [ReplaceFunction]
        static void ParseExtend(GachaDefinition source, BS2Info dict, int[] node)
        {
            string value = string.Empty;
            dict.TryGetValue(node, "activityId", out value);
            source.passHotData.Add("activityId", value);
            dict.TryGetValue(node, "activityGroup", out value);
            source.passHotData.Add("activityGroup", value);
        }
    }
}
