/*
 * Lists the gear skills the player owns as a scrolling grid of GearMainSkillItem entries.
 * RefreshUI walks GearDefined's skill list in order and gives each skill with an item count above
 * zero the next pooled entry from GetItem. GetItem creates entries from the GearMainSkillItem
 * prefab when the pool runs short, and pooled entries left over are hidden. Any item count change
 * rebuilds the list, while a team save only refreshes the numbers on visible entries.
 */
using Qingame.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Gear;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class GearMainSkillGroup : IGameHotFixItemInterface
    {
        /// <summary>
        /// Prefab used by GetItem to grow the pool. It must be assigned before the first RefreshUI
        /// that needs a new entry.
        /// </summary>
        public GameObject GearMainSkillItem;
        private UIScrollView _sv;
        private UIGrid _grid;
        private List<GearMainSkillItem> _itemList = new List<GearMainSkillItem>();
        private GearLevelDefinition _levelDef;

        public override void Awake()
        {
            _sv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
        }

        public void Init(GearLevelDefinition levelDef)
        {
            _levelDef = levelDef;
            RefreshUI();
        }

        private void RefreshUI()
        {
            List<GearSkillDefinition> list = GearDefined.GetInstance().skillList;
            // Counts the entries shown so far and is also the pool index of the next entry.
            // Example: counts A=0, B=3, C=1 put B in slot 0 and C in slot 1, leave show at 2, and
            // hide slots from 2 up.
            int show = 0;
            for (int i = 0; i < list.Count; i++)
            {
                GearSkillDefinition def = list[i];
                long itemCount = ItemManager.GetItemCount(def.id);
                if (itemCount > 0)
                {
                    GearMainSkillItem skillItem = GetItem(show);
                    show++;
                    skillItem.gameObject.SetActive(true);
                    skillItem.Init(def, itemCount);
                }
            }

            for (int i = show; i < _itemList.Count; i++)
            {
                _itemList[i].gameObject.SetActive(false);
            }

            _grid.Reposition();
            // Resets the scroll view after the grid re-layout so it fits the new number of
            // entries.
            _sv.ResetPosition();
        }

        /// <summary>
        /// RefreshUI asks for consecutive indices from 0, so the pool grows by exactly one entry
        /// when index equals its count.
        /// </summary>
        public GearMainSkillItem GetItem(int index)
        {
            if (index < _itemList.Count)
            {
                return _itemList[index];
            }
            HotfixItem hotfixItem = NGUITools.AddChild(_grid.gameObject, this.GearMainSkillItem).GetComponent<HotfixItem>();
            // The HotfixItem is only initialized here when the spawned prefab does not already
            // have a panel.
            if (hotfixItem.panel == null)
            {
                hotfixItem.InitWithHotfixName(typeof(GearMainSkillItem).Name);
            }
            GearMainSkillItem item = hotfixItem.panel as GearMainSkillItem;
            _itemList.Add(item);
            return item;
        }

        private void RefreshNum()
        {
            for (int i = 0; i < _itemList.Count; i++)
            {
                if (_itemList[i].gameObject.activeSelf)
                {
                    _itemList[i].RefreshNum();
                }
            }
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            GearManager.OnSaveTeam -= OnSaveTeam;
            ItemManager.OnCountChange -= OnCountChange;
        }

        public override void OnEnable()
        {
            GearManager.OnSaveTeam += OnSaveTeam;
            ItemManager.OnCountChange += OnCountChange;
        }

        /// <summary>
        /// Rebuilds on every count change, whatever item id changed, because ownership decides
        /// which skills are listed.
        /// </summary>
        private void OnCountChange(uint arg1, long arg2)
        {
            RefreshUI();
        }

        /// <summary>
        /// A team save changes usage but not ownership, so only the remaining numbers need
        /// redrawing.
        /// </summary>
        private void OnSaveTeam()
        {
            RefreshNum();
        }

        public override void Start()
        {

        }
    }
}
