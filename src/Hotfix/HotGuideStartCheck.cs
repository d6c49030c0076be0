/*
 * Replaces GuideStartCheck.CheckHeroWear with early refusals, then defers to
 * __Hotfix_CheckHeroWear.
 */
#region

using Dalnoro.App.Property;
using wxb;

#endregion

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(GuideStartCheck))]
    internal class HotGuideStartCheck
    {
        private static wxb.Hotfix __Hotfix_CheckHeroWear;

        /// <summary>
        /// Returns false when there are more than 10 heroes or any hero has equipment; for example,
        /// 3 heroes with one item worn on one hero gives false without calling through. Only 0 to
        /// 10 heroes with no equipment reach the wrapped handle.
        /// </summary>
        [ReplaceFunction]
        public static bool CheckHeroWear(GuideStartCheck guide)
        {
            var heroList = HeroManager.GetList();
            if (heroList.Count > 10)
            {
                return false;
            }

            if (heroList.Count > 0)
            {
                for (int i = 0; i < heroList.Count; i++)
                {
                    var hero = heroList[i];
                    if (hero.equipTotalList != null && hero.equipTotalList.Count > 0)
                    {
                        return false;
                    }
                }
            }

            return (bool)__Hotfix_CheckHeroWear.Invoke(guide);
        }
    }
}
