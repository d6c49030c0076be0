/*
 * Makes a hero selectable in ActivityShopCurrencyItem exactly when HeroManager.IsHeroCanDelete
 * allows it, passing isShowTip through so the same tip behaviour applies.
 */
using wxb;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Module;



namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivityShopCurrencyItem))]
    class HotActivityShopCurrencyItem
    {
        [ReplaceFunction]
        public static bool IsCanSelect(ActivityShopCurrencyItem item, HeroInfo info, bool isShowTip = true)
        {
            return HeroManager.IsHeroCanDelete(info, isShowTip);

        }
    }
}
