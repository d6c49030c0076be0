/*
 * Replaces GuildWorldFBossDefined.Initialize with an empty body, so the bytes passed to it are
 * ignored.
 */
using wxb;
using Dalnoro.Defined;
using Dalnoro.Util;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(GuildWorldFBossDefined))]
    [AutoInitAndRelease]
    internal class HotGuildWorldFBossDefined
    {
        [ReplaceFunction]
        static void Initialize(GuildWorldFBossDefined def, byte[] bytes)
        {
           
        }
    }
}
