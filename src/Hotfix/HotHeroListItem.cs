/*
 * Adds two extras to hero list entries. Init invokes its stored original first, then shows
 * Tween/RedPoint according to HeroEquipNotifyHandler. ShowHeroUnitGp invokes its original first,
 * then toggles the fetter flag and the faeries icon under Tween/Grid. It finishes by repositioning
 * that grid.
 */
using UnityEngine;
using Dalnoro.App.Faeries;
using Dalnoro.App.Notify;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Module;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(HeroListItem))]
    class HotHeroListItem
    {
        private static wxb.Hotfix __Hotfix_Init;

        private static wxb.Hotfix __Hotfix_ShowHeroUnitGp;

        [ReplaceFunction]
        public static void Init(HeroListItem source, HeroInfo info)
        {
            __Hotfix_Init.Invoke(source, info);
            var redPoint = source.transform.Find("Tween/RedPoint");
            // The red point shows only for NotifyStatus.Light; any other status hides it.
            redPoint.gameObject.SetActive(HeroEquipNotifyHandler.CheckHero(info) == NotifyStatus.Light);
        }

        [ReplaceFunction]
        public static void ShowHeroUnitGp(HeroListItem source)
        {
            __Hotfix_ShowHeroUnitGp.Invoke(source);
            if (source.Info != null)
            {
                var parent = source.transform.Find("Tween/Grid");
                if (parent != null)
                {
                    // fetterFlag is shown when GetHeroFetters returns more than zero and hidden
                    // otherwise. In both branches a missing child is ignored.
                    if (HotHeroInfo.GetHeroFetters(source.Info) > 0)
                    {
                        parent.transform.Find("fetterFlag")?.gameObject.SetActive(true);
                    }
                    else
                    {
                        parent.transform.Find("fetterFlag")?.gameObject.SetActive(false);
                    }
                    FaeriesInfo faeriesInfo = FaeriesManager.GetMyHeroFaeriesInfo(source.Info);
                    // With no faeries info the Faeries node is hidden; otherwise its icon is
                    // loaded.
                    if (faeriesInfo != null)
                    {
                        var goFaeries = parent.transform.Find("Faeries");
                        if (goFaeries != null)
                        {
                            IconLoad iconLoad = goFaeries.GetComponent<IconLoad>();
                            // An IconLoad is added on first use, so later calls reuse the same
                            // component.
                            if (iconLoad == null)
                            {
                                iconLoad = goFaeries.AddComponent<IconLoad>();
                            }
                            iconLoad.gameObject.SetActive(true);
                            // SetActive(true) does not make the node active in the hierarchy while
                            // an ancestor is inactive, so the icon load runs only once it actually
                            // is.
                            if (iconLoad.gameObject.activeInHierarchy)
                            {
                                iconLoad.Init(Enums.HotfixAssetChildPath.IconFaeries, faeriesInfo.def.icon);
                            }
                        }
                    }
                    else
                    {
                        parent.transform.Find("Faeries")?.gameObject.SetActive(false);
                    }

                    // Runs after every toggle above so the layout reflects them; Grid is expected
                    // to carry a UIGrid.
                    parent.GetComponent<UIGrid>().Reposition();
                }
            }
        }
    }
}
