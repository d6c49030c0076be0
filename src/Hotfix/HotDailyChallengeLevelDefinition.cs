using Dalnoro.Defined;
using wxb;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(DailyChallengeLevelDefinition))]
    [AutoInitAndRelease]
    internal class HotDailyChallengeLevelDefinition
    {
        [ReplaceFunction]
        static void ParseExtend(DailyChallengeLevelDefinition def, Qingame.Utils.BS2Info bS2Info, int[] node)
        {
            // The result is ignored. When "ratio" is missing, the key is still stored with
            // whatever value TryGetValue gives back, so readers must allow null.
            bS2Info.TryGetValue(node, "ratio", out string ratio);
            def.passHotData["ratio"] = ratio;
        }
    }
}
