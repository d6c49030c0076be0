/*
 * Replaces UnitShadow.ShowShadow with an empty method, so calling it changes nothing, whatever
 * value is passed.
 */
using Dalnoro.App.Unit;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease, ReplaceType(typeof(UnitShadow))]
    class HotUnitShadow
    {
        [ReplaceFunction]
        public static void ShowShadow(UnitShadow unitShadow, bool value)
        {
            
        }
    }
}
