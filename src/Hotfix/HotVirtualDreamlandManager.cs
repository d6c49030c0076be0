/*
 * Gives SetFightLevelDefinition an empty body, so calls such as the one in
 * HotVirtualDreamlandHandler do nothing.
 */
using wxb;
using Dalnoro.App.VirtualDreamland;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(VirtualDreamlandManager))]
    class HotVirtualDreamlandManager
    {
        [ReplaceFunction]
        public static void SetFightLevelDefinition(uint sectionId, uint levelId)
        {
        }
    }
}
