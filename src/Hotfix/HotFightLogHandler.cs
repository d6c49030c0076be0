/*
 * After FightLogHandler.Clear runs, the static fight way type and gameplay name on
 * HotFightBaseDecode are reset to 0 and an empty string.
 */
using Dalnoro.App.Fight;

namespace Dalnoro.Hotfix
{
    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(FightLogHandler))]
    class HotFightLogHandler
    {
        static wxb.Hotfix __Hotfix_Clear;

        [wxb.ReplaceFunction]
        public static void Clear(FightLogHandler handler)
        {
            __Hotfix_Clear.Invoke(handler);
            HotFightBaseDecode.fightWayType = 0;
            HotFightBaseDecode.gameplayName = string.Empty;
        }
    }
}
