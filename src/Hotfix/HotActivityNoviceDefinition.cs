/*
 * Replaces ActivityNoviceDefinition.ParseExtend so that it copies the optional taskName and
 * activityType values from the node into source.passHotData, skipping missing or empty values,
 * without invoking __Hotfix_ParseExtend.
 */
using Dalnoro.Defined;
using wxb;
using Qingame.Utils;
using Dalnoro.Utils;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivityNoviceDefinition))]
    class HotActivityNoviceDefinition
    {
        private static wxb.Hotfix __Hotfix_ParseExtend;

        [ReplaceFunction]
        static void ParseExtend(ActivityNoviceDefinition source, BS2Info bS2Info, int[] node)
        {
            string taskName;
            bS2Info.TryGetValue(node, "taskName", out taskName);
            if (!string.IsNullOrEmpty(taskName))
            {
                source.passHotData["taskName"] = taskName;
            }

            // The same variable is reused for activityType; a key already present in passHotData
            // is overwritten.
            bS2Info.TryGetValue(node, "activityType", out taskName);
            if (!string.IsNullOrEmpty(taskName))
            {
                source.passHotData["activityType"] = taskName;
            }
        }
    }
}
