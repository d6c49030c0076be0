/*
 * Lays out the gem slots of one equipment part of a hero. Init stores the hero and part and calls
 * RefreshUI. RefreshUI reads the hero's "Gem" entry, fills one pooled HeroMainGemstoneItem per
 * gem, may append an empty add slot, and hides leftover pooled items. While the component is
 * enabled, the GemstoneManager put, upgrade and wear events each trigger a full refresh. Init must
 * follow Awake, since RefreshUI uses the grid and effect objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Property;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class HeroMainGemstone : IGameHotFixItemInterface
    {
        private UIGrid _grid;
        /// <summary>
        /// Prefab that GetItem clones under the grid whenever the pool is too short.
        /// </summary>
        public GameObject HeroMainGemstoneItem;
        private GameObject _haveEffect;
        private HeroInfo _heroInfo;
        private byte _part;
        /// <summary>
        /// Pool of slot items in grid order. It grows on demand, is reused across refreshes and
        /// never shrinks.
        /// </summary>
        private List<HeroMainGemstoneItem> _itemList = new List<HeroMainGemstoneItem>();
        public override void Awake()
        {
            _grid = transform.Find("Grid").GetComponent<UIGrid>();
            _haveEffect = transform.Find("HaveEffect").gameObject;
        }
        public void Init(HeroInfo heroInfo, byte part)
        {
            _heroInfo = heroInfo;
            _part = part;
            RefreshUI();
        }
        void RefreshUI()
        {
            HeroManager.OnHeroLevelUpEvent -= OnHeroLevelUpEvent;
            List<EquipGemstoneInfo> gemstoneInfos = null;
            object gemObj;
            // The "Gem" value is cast to a list of part infos. If no entry matches this part,
            // gemstoneInfos stays null and the part is treated as having no gems.
            if (_heroInfo.emptyHotObject != null && _heroInfo.emptyHotObject.TryGetValue("Gem", out gemObj))
            {
                var part = (gemObj as List<EquipGemstonePartInfo>).Find(p => p.part == _part);
                if (part != null)
                {
                    gemstoneInfos = part.list;
                }
            }
            bool showAdd = true;
            int i = 0;
            if (gemstoneInfos != null && gemstoneInfos.Count > 0)
            {
                for (i = 0; i < gemstoneInfos.Count; i++)
                {
                    GetItem(i).Init(gemstoneInfos[i]);
                    // After the loop, showAdd equals the last gem's isMax, so an add slot is
                    // offered only when the last gem is maxed; gems [max, not max] give false.
                    showAdd = gemstoneInfos[i].isMax;
                }
                // Once the gem count reaches gemMaxHole, no add slot is shown, whatever the last
                // gem's state.
                if (gemstoneInfos.Count >= HotProjectDefined.gemMaxHole)
                {
                    showAdd = false;
                }
                // The effect shows whenever the part holds at least one gem.
                _haveEffect.SetActive(true);
            }
            else
            {
                _haveEffect.SetActive(false);
            }
            // Another player's hero never gets an add slot. For the player's own hero, the add
            // slot also needs a level of at least gemOpenLevel and an active hero. With no gems,
            // showAdd stays true and i is 0, so the empty slot becomes item 0.
            if (!HotHeroMainPanel.IsOtherHero(_heroInfo))
            {
                if (showAdd && _heroInfo.level >= HotProjectDefined.gemOpenLevel && _heroInfo.isActive)
                {
                    GetItem(i).Init(null);
                    i++;
                }
            }
            // Here i counts the items in use. For example, 2 gems plus an add slot use items 0 to
            // 2, and items from 3 onward are hidden.
            for (int j = i; j < _itemList.Count; j++)
            {
                _itemList[j].gameObject.SetActive(false);
            }
            _grid.Reposition();
        }
        /// <summary>
        /// Both event arguments are ignored. The panel refreshes only when this hero's level has
        /// reached gemOpenLevel.
        /// </summary>
        void OnHeroLevelUpEvent(List<HeroInfo> arg1, List<uint> arg2)
        {
            if (_heroInfo.level >= HotProjectDefined.gemOpenLevel)
            {
                RefreshUI();
            }
        }
        /// <summary>
        /// Returns the pooled item at index after reactivating it, or appends a new one. Appending
        /// lines up only when index equals the pool size, which holds because RefreshUI requests
        /// indexes in order from 0.
        /// </summary>
        HeroMainGemstoneItem GetItem(int index)
        {
            HeroMainGemstoneItem result;
            if (index < _itemList.Count)
            {
                result = _itemList[index];
                result.gameObject.SetActive(true);
            }
            else
            {
                HotfixItem item = NGUITools.AddChild(_grid.gameObject, HeroMainGemstoneItem).GetComponent<HotfixItem>();
                // If the cloned HotfixItem has no panel yet, the panel is created from the item
                // class name, and that panel is what gets pooled.
                if (item.panel == null)
                {
                    item.InitWithHotfixName(typeof(HeroMainGemstoneItem).Name);
                }
                result = item.panel as HeroMainGemstoneItem;
                _itemList.Add(result);
            }
            return result;
        }
        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            HeroManager.OnHeroLevelUpEvent -= OnHeroLevelUpEvent;
            GemstoneManager.OnPutGemstone -= OnPutGemstone;
            GemstoneManager.OnUpGemstone -= OnUpGemstone;
            GemstoneManager.OnWearGemstone -= OnWearGemstone;
        }

        private void OnWearGemstone(HeroInfo obj)
        {
            RefreshUI();
        }

        private void OnUpGemstone(uint arg1, uint arg2)
        {
            RefreshUI();
        }

        private void OnPutGemstone(HeroInfo obj)
        {
            RefreshUI();
        }

        /// <summary>
        /// These three subscriptions are removed in OnDisable, so a disabled panel does not
        /// refresh.
        /// </summary>
        public override void OnEnable()
        {
            GemstoneManager.OnPutGemstone += OnPutGemstone;
            GemstoneManager.OnUpGemstone += OnUpGemstone;
            GemstoneManager.OnWearGemstone += OnWearGemstone;
        }

        public override void Start()
        {

        }
    }
}
