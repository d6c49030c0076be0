/*
 * Marks FightEffectManager for wxb hotfix replacement, though the empty class overrides no method.
 */
using Dalnoro.App.Effect;

namespace Dalnoro.Hotfix
{
    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(FightEffectManager))]
    class HotFightEffectManager
    {
    }
}
