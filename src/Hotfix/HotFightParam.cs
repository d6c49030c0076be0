/*
 * SkipSaveType returns 5 for fight way type 63 and defers to the original for every other type.
 */
using Dalnoro.App.Fight;

namespace Dalnoro.Hotfix
{
    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(FightParam))]
    class HotFightParam
    {
        static wxb.Hotfix __Hotfix_SkipSaveType;

        [wxb.ReplaceFunction]
        static int SkipSaveType(FightParam param)
        {
            if (param.fightWayType == 63)
            {
                return 5;
            }
            return (int)__Hotfix_SkipSaveType.Invoke(param);
        }
    }
}
