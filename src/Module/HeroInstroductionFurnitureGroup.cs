/*
 * Fills a hero's recommended-furniture section from HeroStrategyDefined: up to six icons for the
 * parts of the recommended suit and a seventh icon for the recommended decoration, each with a
 * long-press furniture tip, plus a description label. The seven icon slots are taken from the
 * pooled icon cache in OnEnable and returned in OnDisable, so Init relies on the group being
 * enabled. Slots with no matching furniture have their tip removed and their icon cleared.
 */
using System.Collections.Generic;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class HeroInstroductionFurnitureGroup : IGameHotFixItemInterface
    {
        private CommonIcon[] commonIcons;
        private UIGrid _iconGrid;
        private UILabel _desLabel;

        public override void Awake()
        {
            _iconGrid = transform.Find("_iconGrid").GetComponent<UIGrid>();
            _desLabel = transform.Find("_desLabel").GetComponent<UILabel>();
            // Slots 0 to 5 hold the suit parts taken from the grid, and slot 6 holds the separate
            // decoration icon.
            commonIcons = new CommonIcon[7];
        }

        public void Init(uint unitId)
        {
            var defintion = HeroStrategyDefined.GetInstance().GetDefintion(unitId);
            if (defintion != null)
            {
                var masterId = defintion.recommendFurniture;
                // GetSuitItemDefs fills this list with the part definitions of the suit identified
                // by masterId.
                List<HomeworldFurnitureDefintion> suitParts = new List<HomeworldFurnitureDefintion>();
                HomeworldDefined.GetInstance().GetSuitItemDefs(masterId, suitParts);
                // Runs over slots 0 to 5 only. A suit with 8 parts shows its first 6; a suit with
                // 3 parts fills slots 0 to 2 and clears slots 3 to 5.
                for (var i = 0; i < commonIcons.Length - 1; i++)
                {
                    if (suitParts.Count > i)
                    {
                        var furniture = suitParts[i];
                        HomeworldFurnitureInfo info = new HomeworldFurnitureInfo();
                        info.id = furniture.id;
                        // The icon shows the furniture at its highest level, taken as the number
                        // of its level definitions.
                        info.level = (uint)furniture.levelDefs.Count;
                        HotCommonIcon.InitFurniture(commonIcons[i],info);
                        commonIcons[i].nameLabel = furniture.name;
                        // Any previous tip on this reused icon is removed before a new one is
                        // registered, so running Init again does not stack tips.
                        TipsManager.UnRegister(commonIcons[i].gameObject);
                        ShowIconDefinition hdf = new ShowIconDefinition();
                        hdf.id = furniture.id;
                        hdf.iconId = furniture.id;
                        hdf.folder = HotfixAssetChildPath.IconFurniture;
                        hdf.name = furniture.name;
                        if (furniture != null && commonIcons[i].gameObject != null)
                        {
                            commonIcons[i].isTrigger = true;
                            TipsManager.Register(TipsTriggerType.LongPress, HotfixUITipsSkinType.FurnitureTipSkin, commonIcons[i].gameObject, 2, hdf);
                        }
                        commonIcons[i].nameLabel = suitParts[i].name;
                    }
                    else if (commonIcons[i] != null)
                    {
                        TipsManager.UnRegister(commonIcons[i].gameObject);
                        commonIcons[i].Clear();
                    }
                }

                // The decoration is looked up separately from the suit and always goes into slot
                // 6; without a definition, that slot is unregistered and cleared.
                var furniturePart = HomeworldDefined.GetInstance().GetFurnitureDef(defintion.recommendDecorate);
                if (furniturePart != null)
                {
                    HomeworldFurnitureInfo info = new HomeworldFurnitureInfo();
                    info.id = furniturePart.id;
                    info.level = (uint)furniturePart.levelDefs.Count;
                    HotCommonIcon.InitFurniture(commonIcons[6],info);
                    commonIcons[6].nameLabel = furniturePart.name;
                    TipsManager.UnRegister(commonIcons[6].gameObject);
                    ShowIconDefinition hdf = new ShowIconDefinition();
                    hdf.id = furniturePart.id;
                    hdf.iconId = furniturePart.id;
                    hdf.folder = HotfixAssetChildPath.IconFurniture;
                    hdf.name = furniturePart.name;
                    if (furniturePart != null && commonIcons[6].gameObject != null)
                    {
                        commonIcons[6].isTrigger = true;
                        TipsManager.Register(TipsTriggerType.LongPress, HotfixUITipsSkinType.FurnitureTipSkin, commonIcons[6].gameObject, 2, hdf);
                    }
                }
                else
                {
                    TipsManager.UnRegister(commonIcons[6].gameObject);
                    commonIcons[6].Clear();
                }

                _desLabel.text = defintion.furnitureDes;
            }
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnEnable()
        {
            // Grid children fill the slots in order from 0, but only when the slots are empty,
            // that is, on the first enable or after OnDisable returned them.
            if (commonIcons[0] == null)
            {
                for (int i = 0; i < _iconGrid.transform.childCount; i++)
                {
                    commonIcons[i] = GameObjectPoolManager.iconCache.AddComponent(_iconGrid.transform.GetChild(i).gameObject);
                }
            }

            // Slot 6 is taken from the icon6 node on every enable, separately from the grid.
            commonIcons[6] = GameObjectPoolManager.iconCache.AddComponent(transform.Find("icon6").gameObject);
        }

        public override void OnDisable()
        {
            // All seven icons go back to the pool and their slots are set to null, so the next
            // OnEnable fetches fresh ones.
            if (commonIcons[0] != null)
            {
                for (int i = 0; i < commonIcons.Length; i++)
                {
                    GameObjectPoolManager.ManualDropToCache(commonIcons[i]);
                    commonIcons[i] = null;
                }
            }
        }
    }
}
