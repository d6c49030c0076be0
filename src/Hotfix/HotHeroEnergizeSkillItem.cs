/*
 * Patches HeroEnergizeSkillItem so that its skill icon is greyed while the hero's rank is below
 * the item's rank. The item for the very next rank has its lock hidden and shows its effect unless
 * HotHeroMainPanel.IsOtherHero flags the hero. Clicks on items of such flagged heroes are dropped
 * before the original click handler runs.
 */
using UnityEngine;
using Dalnoro.Mount;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(Module.HeroEnergizeSkillItem))]
    class HotHeroEnergizeSkillItem
    {
        static wxb.Hotfix __Hotfix_Init;
        static wxb.Hotfix __Hotfix_OnCliickSkillItem;

        [ReplaceFunction]
        public static void Init(Module.HeroEnergizeSkillItem item, HeroInfo heroInfo, byte rank)
        {
            // The original Init runs first, so the grey, lock and effect state set below overrides
            // whatever it set.
            __Hotfix_Init.Invoke(item, heroInfo, rank);
            UITexture _icon = ClassPrivateTool.GetPrivateField(item, "_icon", null) as UITexture;

            if (heroInfo.rank < rank)
            {
                _icon.SetGray(true);
                // Example: hero rank 2 with item rank 3 gives 2 == 3 - 1, so the lock hides; an
                // item of rank 4 stays grey and keeps its lock as the original set it.
                if (heroInfo.rank == rank - 1)
                {
                    GameObject _effect = ClassPrivateTool.GetPrivateField(item, "_effect", null) as GameObject;
                    GameObject _lock = ClassPrivateTool.GetPrivateField(item, "_lock", null) as GameObject;
                    _lock.SetActive(false);
                    bool isOtherHero=HotHeroMainPanel.IsOtherHero(heroInfo);
                    _effect.SetActive(!isOtherHero);
                }
            }
            else
            {
                _icon.SetGray(false);
            }

        }
        [ReplaceFunction]
        static void OnCliickSkillItem(Module.HeroEnergizeSkillItem item, GameObject go)
        {
            HeroInfo _heroInfo = ClassPrivateTool.GetPrivateField(item, "_heroInfo", null) as HeroInfo;
            // Only a non-null hero that IsOtherHero flags blocks the click; a null _heroInfo still
            // reaches the original handler.
            if(_heroInfo!=null && HotHeroMainPanel.IsOtherHero(_heroInfo))            {
                     return;
            }
            __Hotfix_OnCliickSkillItem.Invoke(item, go);
        }
    }
}
