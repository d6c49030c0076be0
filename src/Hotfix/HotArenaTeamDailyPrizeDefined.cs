/*
 * Replaces ArenaTeamDailyPrizeDefined.Initialize with an empty body, so the bytes passed to it are
 * ignored and nothing is loaded.
 */
using wxb;
using Dalnoro.Defined;
using Dalnoro.Util;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(ArenaTeamDailyPrizeDefined))]
    [AutoInitAndRelease]
    class HotArenaTeamDailyPrizeDefined
    {
        [ReplaceFunction]
        static void Initialize(ArenaTeamDailyPrizeDefined def, byte[] bytes)
        {
           
        }
    }
}
