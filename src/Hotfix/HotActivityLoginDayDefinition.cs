/*
 * Reads the optional awardId entry of an ActivityLoginDayDefinition node into passHotData as a
 * string. When the key is absent nothing is written, and HotActivityLoginDayHandler.AddAwardTimes
 * then skips its award check.
 */
using wxb;
using Qingame.Utils;
using Dalnoro.Defined;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivityLoginDayDefinition))]
    public class HotActivityLoginDayDefinition
    {
        private static wxb.Hotfix __Hotfix_ParseExtend;

        [ReplaceFunction]
        private static void ParseExtend(ActivityLoginDayDefinition source, BS2Info dict, int[] node)
        {
            if (dict.TryGetValue(node, "awardId", out string awardId))
            {
                source.passHotData["awardId"] = awardId;
            }
        }


    }
}
