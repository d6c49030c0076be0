/*
 * Shows one hero's fair-arena furniture as a column of slots, one for each child of
 * ScrollView/Grid. Awake collects the slot items once. Init stores the hero and fills the slots.
 * RefreshUI runs again whenever FairArenaManager raises OnHeroFurnitureChange while the group is
 * enabled. Each slot receives the hero, the furniture id for its part and the part number. The
 * detail button opens a room item info panel for the same hero's unit id.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.FairArena;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class FairArenaFurnitureGroup : IGameHotFixItemInterface
    {

        List<FairArenaFurnitureItem> furnitureItemList = new List<FairArenaFurnitureItem>();
        HeroInfo _info;
        public GameObject _detailBtn;
        public override void Awake()
        {
            Transform grid = transform.Find("ScrollView/Grid");
            UIUtil.UpdatePanelOrder(transform.Find("ScrollView").GetComponent<UIPanel>(), 2);
            // Slot order follows child order, and that order fixes each slot's part number in
            // RefreshUI.
            for (int i = 0; i < grid.childCount; i++)
            {
                FairArenaFurnitureItem item = HotfixUIUtil.GetOrAddHotfixItemComponent<FairArenaFurnitureItem>(grid.GetChild(i));
                furnitureItemList.Add(item);
            }
            _detailBtn = transform.Find("DetailBtn").gameObject;
        }

        public void Init(HeroInfo info)
        {
            _info = info;
            RefreshUI();
        }

        public void RefreshUI()
        {
            List<FairFurnitureInfo> furnitures = FairArenaManager.GetFairFurniture(_info);

            // Slot i maps to part i + 1, so with four children the slots show parts 1 to 4 in
            // order.
            for (int i = 0; i < furnitureItemList.Count; i++)
            {
                FairArenaFurnitureItem item = furnitureItemList[i];
                uint part = (uint)i + 1;
                FairFurnitureInfo info = furnitures.Find(p => p.part == part);
                item.Init(_info, info.id, part);
            }
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            FairArenaManager.OnHeroFurnitureChange -= OnSetFurnitureBack;
            UIEventListener.Get(_detailBtn).onClick -= OnClickDetail;
        }

        /// <summary>
        /// The change event and the click are added here and removed in OnDisable, so repeated
        /// enable and disable cycles do not stack handlers.
        /// </summary>
        public override void OnEnable()
        {
            FairArenaManager.OnHeroFurnitureChange += OnSetFurnitureBack;
            UIEventListener.Get(_detailBtn).onClick += OnClickDetail;
        }

        private void OnClickDetail(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.HomeworldRoomItemInfosPanel, _info.unitId);
        }

        private void OnSetFurnitureBack()
        {
            RefreshUI();
        }

        public override void Start()
        {

        }
    }
}
