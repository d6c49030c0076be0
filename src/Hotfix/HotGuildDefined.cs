/*
 * Replaces GuildDefined.InitializeMedal with an empty body, so its bytes are ignored.
 */
using wxb;
using Dalnoro.Defined;
using Dalnoro.Util;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(GuildDefined))]
    [AutoInitAndRelease]
    internal class HotGuildDefined
    {
        [ReplaceFunction]
        static void InitializeMedal(GuildDefined def, byte[] bytes)
        {
           
        }
    }
}
