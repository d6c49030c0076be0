/*
 * Patches HeroEquipGroup, the hero equipment slots. Init attaches a HeroMainGemstone panel to each
 * of the first part slots and hides the wear and unload buttons for heroes that
 * HotHeroMainPanel.IsOtherHero flags. While the group is enabled, it is kept in a static field and
 * subscribed to magic-lib selection and artifact enhancement events. Both events call the group's
 * private RefreshEquip. Clicks on empty slots of flagged heroes are dropped.
 */
using UnityEngine;
using Dalnoro.App.Property;
using Dalnoro.Utils;
using System.Collections.Generic;
using Dalnoro.Enums;
using wxb;
using Dalnoro.Module;
using Dalnoro.Mount;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(HeroEquipGroup))]
    class HotHeroEquipGroup
    {
        /// <summary>
        /// Holds the enabled group so that the static event handlers can refresh it. Only one group
        /// is tracked at a time, and any group's OnDisable sets it to null.
        /// </summary>
        static HeroEquipGroup _group;
        static wxb.Hotfix __Hotfix_Init;
        static wxb.Hotfix __Hotfix_OnEnable;
        static wxb.Hotfix __Hotfix_OnDisable;
        static wxb.Hotfix __Hotfix_OnItemClick;

        [ReplaceFunction]
        static void Init(HeroEquipGroup source, HeroInfo heroInfo)
        {
            //添加宝石物品组件
            AddGemList(source);
            // The gemstone components are already attached when the original Init runs.
            __Hotfix_Init.Invoke(source, heroInfo);
            bool isOtherHero = HotHeroMainPanel.IsOtherHero(heroInfo);
            GameObject _wearButton = ClassPrivateTool.GetPrivateField(source, "_wearButton", null) as GameObject;
            GameObject _unloadButton = ClassPrivateTool.GetPrivateField(source, "_unloadButton", null) as GameObject;
            _wearButton.gameObject.SetActive(!isOtherHero);
            _unloadButton.gameObject.SetActive(!isOtherHero);
        }

        private static void AddGemList(HeroEquipGroup source)
        {
            // The "HeroMainGemstoneItem" object from the group's PrefabMount is handed to each
            // newly created gemstone panel.
            GameObject haveObj = source.GetComponent<PrefabMount>().GetGameObject("HeroMainGemstoneItem");
            
            List<HeroEquipIconItem> _equipItemList = ClassPrivateTool.GetPrivateField(source, "_equipItemList", null) as List<HeroEquipIconItem>;
            for (int i = 0; i < _equipItemList.Count; i++)
            {
                HeroEquipIconItem item = _equipItemList[i];
                // Only parts up to Part4 get a gemstone, and each slot's component is created
                // once, so repeated Init calls reuse it.
                if (item.part <= (byte)PropertyType.Part4)
                {
                    Transform gemTrans = item.transform.Find("Gemstone");
                    Module.HotfixItem gemstone = gemTrans.GetComponent<Module.HotfixItem>();
                    if (gemstone == null)
                    {
                        gemstone = gemTrans.AddComponent<Module.HotfixItem>();
                        if (gemstone.panel == null)
                        {
                            gemstone.InitWithHotfixName(typeof(HeroMainGemstone).Name);
                        }
                        HeroMainGemstone heroMainGemstoneItem = gemstone.panel as HeroMainGemstone;
                        if (heroMainGemstoneItem != null)
                        {
                            heroMainGemstoneItem.HeroMainGemstoneItem = haveObj;
                        }
                    }
                }
            }
        }

        [ReplaceFunction]
        static void OnEnable(Module.HeroEquipGroup source)
        {
            __Hotfix_OnEnable.Invoke(source);

            // Subscribing here and unsubscribing in OnDisable keeps the handlers from firing while
            // the group is disabled.
            HotfixEquipManager.OnMagicLibSelect += OnMagicLibSelect;
            ArtifactEnhanceManager.OnArtifactEnhance += OnArtifactEnhance;
            _group = source;

        }

        [ReplaceFunction]
        static void OnDisable(Module.HeroEquipGroup source)
        {
            __Hotfix_OnDisable.Invoke(source);
            HotfixEquipManager.OnMagicLibSelect -= OnMagicLibSelect;
            ArtifactEnhanceManager.OnArtifactEnhance -= OnArtifactEnhance;
            _group = null;
        }

        private static void OnArtifactEnhance(EquipInfo arg1, HeroInfo arg2)
        {
            // If no group is enabled, the event is ignored.
            if (_group == null)
            {
                return;
            }
            ClassPrivateTool.CallPrivateMethod(_group, "RefreshEquip");
        }

        private static void OnMagicLibSelect(uint obj)
        {
            if (_group == null)
            {
                return;
            }
            ClassPrivateTool.CallPrivateMethod(_group, "RefreshEquip");
        }

        [ReplaceFunction]
        static void OnItemClick(Module.HeroEquipGroup source, GameObject go)
        {
            HeroEquipIconItem item = go.GetComponent<HeroEquipIconItem>();
            // Only empty slots of a flagged hero are swallowed; filled slots and unflagged heroes
            // reach the original handler.
            if (item != null && item.Info == null)
            {
                HeroInfo heroInfo = ClassPrivateTool.GetPrivateField(source, "_heroInfo", null) as HeroInfo;
                if (HotHeroMainPanel.IsOtherHero(heroInfo))
                {
                    return;
                }
            }
            __Hotfix_OnItemClick.Invoke(source, go);
        }
    }
}
