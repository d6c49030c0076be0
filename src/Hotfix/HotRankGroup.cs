/*
 * Overrides RankGroup.InitTwo so that an end of 999999999 or more shows as an open range, such as
 * "100+" for a start of 100. Other ranges are passed on through __Hotfix_InitTwo.
 */
using Dalnoro.Mount;
using wxb;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(RankGroup))]
    [AutoInitAndRelease]
    class HotRankGroup
    {
        private static wxb.Hotfix __Hotfix_InitTwo;

        [ReplaceFunction]
        public static void InitTwo(RankGroup source, uint star, uint end)
        {
            if (end >= 999999999)
            {
                source.InitStr(star + "+");
            }
            else
            {
                __Hotfix_InitTwo.Invoke(source, star, end);
            }
        }
    }
}
