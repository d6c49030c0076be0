/*
 * Holds one mutable static byte, HeroHot, initialised to 3.
 */
namespace Dalnoro.Hotfix
{
    class HotfixHeroListFlag
    {
        public static byte HeroHot = 3;
    }
}
