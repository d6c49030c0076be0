/*
 * Extension that reports whether an activity definition's hotfix data sets its isHideTime flag.
 */
using Dalnoro.Hotfix;

namespace Dalnoro.Defined
{
    public static class HotfixDefinitionUtil
    {
        public static bool IsHideTime(this ActivityDefinition def)
        {
            return def != null && ((BaseGameHotfixBsDefineExtend)def).passHotData.TryGetValue("isHideTime", out var t) && t.ToBool();
        }
    }
}
