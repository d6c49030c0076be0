using Dalnoro.App.Duplicate;
using Dalnoro.Defined;
using Dalnoro.Enums;
using wxb;
using Dalnoro.App.UI;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(DailyChallengeDefinition))]
    [AutoInitAndRelease]
    internal class HotDailyChallengeDefinition
    {
        [ReplaceFunction]
        public static void ParseExtend(DailyChallengeDefinition def, Qingame.Utils.BS2Info bS2Info, int[] node)
        {
            // Empty values are skipped, so a blank cell in the config looks the same as a missing
            // one.
            if (bS2Info.TryGetValue(node, "extraTimes", out string value) && !string.IsNullOrEmpty(value))
            {
                def.passHotData["extraTimes"] = value;
            }

            if (bS2Info.TryGetValue(node, "useBuyId", out value) && !string.IsNullOrEmpty(value))
            {
                def.passHotData["useBuyId"] = value;
            }
        }

    }
}
