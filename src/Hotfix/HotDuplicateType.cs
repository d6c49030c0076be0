/*
 * Replaces DuplicateType.GetType: section ids below 1000 map to 1 and all others map to 0, so 999
 * gives 1 and 1000 gives 0.
 */
using Dalnoro.Enums;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(DuplicateType))]
    class HotDuplicateType
    {
        [ReplaceFunction]
        public static byte GetType(uint sectionId)
        {
            if (sectionId < 1000)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }
}
