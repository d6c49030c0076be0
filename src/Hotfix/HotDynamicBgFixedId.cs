/*
 * Replaces DynamicBgFixedId.GetHeroEffect: type 3 returns 1029, and every other type, including 1
 * and 2, returns 1028.
 */
using Dalnoro.Enums;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(DynamicBgFixedId))]
    class HotDynamicBgFixedId
    {
        [ReplaceFunction]
        public static uint GetHeroEffect(byte type)
        {
            if (type == 1)
            {
                return 1028;
            }
            else if (type == 2)
            {
                return 1028; 
            }
            if (type == 3)
            {
                return 1029; 
            }
            return 1028;
        }
    }
}
