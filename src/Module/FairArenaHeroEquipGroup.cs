/*
 * Shows a hero's equipped items in a grid of equipment slots, one slot for each child of Grid. The
 * first Init builds a FairArenaHeroEquipItem for each child and gives it a part number, and later
 * calls reuse those items. RefreshEquip matches each slot to the hero's equipment by part. It runs
 * again on FairArenaManager's equipment and gemstone change events while the group is enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Hotfix;
using Dalnoro.App.FairArena;

namespace Dalnoro.Module
{
    public class FairArenaHeroEquipGroup : IGameHotFixItemInterface
    {
        public override void Awake()
        {
            _grid = transform.Find("Grid").GetComponent<UIGrid>();


            UIPanel panel = transform.GetComponent<UIPanel>();
            if (panel != null)
            {
                UIUtil.UpdatePanelOrder(panel, 2);
            }
        }

        public override void OnDestory()
        {

        }

        public void Init(HeroInfo heroInfo)
        {
            if (_equipItemList.Count <= 0)
            {
                // Children are looked up by name, so they must be named EqpIcon0 to EqpIcon{n-1}.
                // EqpIcon0 gets part 1 and EqpIcon2 gets part 3.
                for (int i = 0; i < _grid.transform.childCount; i++)
                {
                    HotfixItem hotfix = _grid.transform.Find("EqpIcon" + i).AddComponent<HotfixItem>();
                    if (hotfix.panel == null)
                        hotfix.InitWithHotfixName(typeof(FairArenaHeroEquipItem).Name);
                    FairArenaHeroEquipItem item = hotfix.panel as FairArenaHeroEquipItem;
                    item.part = (byte)(i + 1);
                    _equipItemList.Add(item);
                }
            }
            _heroInfo = heroInfo;
            RefreshEquip();
        }

        void RefreshEquip()
        {
            if (_heroInfo.equipTotalList != null)
            {
                // Works on a copy, so removing matched entries leaves the hero's own
                // equipTotalList untouched. Each match is removed so it cannot be handed to
                // another slot. When equipTotalList is null, no slot is touched.
                List<EquipInfo> tehlist = new List<EquipInfo>();
                tehlist.AddRange(_heroInfo.equipTotalList);
                for (int i = 0; i < _equipItemList.Count; i++)
                {
                    FairArenaHeroEquipItem item = _equipItemList[i];
                    EquipInfo info = tehlist.Find(p => p.definition.part == item.part);
                    if (info != null)
                    {
                        item.Init(_heroInfo, info);
                        tehlist.Remove(info);
                    }
                }
            }
        }

        public override void OnDisable()
        {
            FairArenaManager.OnHeroEquipChange -= OnHeroEquipChange;
            FairArenaManager.OnHeroGemsStoneChange -= OnHeroEquipChange;
        }

        public override void OnEnable()
        {
            FairArenaManager.OnHeroEquipChange += OnHeroEquipChange;
            // Gemstone changes go through the same refresh, which re-inits each equip item and,
            // through it, that item's gemstone group.
            FairArenaManager.OnHeroGemsStoneChange += OnHeroEquipChange;
        }

        void OnHeroEquipChange()
        {
            RefreshEquip();
        }

        public override void Start()
        {

        }

        UIGrid _grid;

        List<FairArenaHeroEquipItem> _equipItemList = new List<FairArenaHeroEquipItem>();
        HeroInfo _heroInfo;
    }
}
