/*
 * Declares a replacement type for ModuleDefinition that replaces no functions.
 */
using Qingame.Utils;
using wxb;
using Dalnoro.Defined;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(ModuleDefinition))]
    [AutoInitAndRelease]
    class HotModuleDefinition
    {
    }
}
