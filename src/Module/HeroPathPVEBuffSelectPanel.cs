/*
 * Shows the buffs offered in HeroPathPVEManager.chooseBuffs as cards in a scroll grid, and closes
 * itself once the manager raises OnChooseBuff. Cards are created from the mounted prefab on demand
 * and kept in _itemList for reuse across Init calls. Clicking the mask does not close the panel,
 * so the player has to pick a card.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.HeroPathPVE;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Module;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class HeroPathPVEBuffSelectPanel : IGameHotFixPanelInterface
    {
        GameObject HeroPathPVEBuffSelectItem;
        UIScrollView _sv;
        UIGrid _grid;
        List<HeroPathPVEBuffSelectItem> _itemList = new List<HeroPathPVEBuffSelectItem>();
        PrefabMount _prefabMount;
        public override void Awake()
        {
            maskClickClose = false;
            _prefabMount = transform.GetComponent<PrefabMount>();
            HeroPathPVEBuffSelectItem = _prefabMount.GetGameObject("HeroPathPVEBuffSelectItem");
            _sv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
        }
        public override void Init(object obj = null, bool isResume = false)
        {
            List<uint> randomBuff = HeroPathPVEManager.chooseBuffs;
            ShowBuffs(randomBuff);
        }
        void ShowBuffs(List<uint> randomBuff)
        {
            // Items are reused by index; extra items from an earlier, longer list are hidden
            // below.
            for (int i = 0; i < randomBuff.Count; i++)
            {
                GetBuffSelectItem(i).Init(randomBuff[i]);
            }
            for (int i = randomBuff.Count; i < _itemList.Count; i++)
            {
                _itemList[i].gameObject.SetActive(false);
            }
            // Layout runs only after every card has been shown or hidden, and then the view
            // scrolls back to its start.
            _grid.Reposition();
            _sv.ResetPosition();
        }
        private HeroPathPVEBuffSelectItem GetBuffSelectItem(int i)
        {
            HeroPathPVEBuffSelectItem item = null;
            // An index inside the pool reuses and reactivates that card. Otherwise a new card is
            // created under the grid, bound to its hotfix class by type name and appended, which
            // matches index i because ShowBuffs asks for indices in order from 0.
            if (i < _itemList.Count)
            {
                item = _itemList[i];
                item.gameObject.SetActive(true);
            }
            else
            {
                HotfixItem hotfixItem = NGUITools.AddChild(_grid.gameObject, HeroPathPVEBuffSelectItem).GetComponent<HotfixItem>();
                hotfixItem.InitWithHotfixName(typeof(HeroPathPVEBuffSelectItem).Name);
                // The card's script is reached through hotfixItem.panel once the class has been
                // bound by name.
                item = hotfixItem.panel as HeroPathPVEBuffSelectItem;
                _itemList.Add(item);
            }
            return item;
        }
        public override void OnClose(GameObject button = null)
        {
        }
        public override void OnDestory()
        {
        }
        public override void OnEnable()
        {
            HeroPathPVEManager.OnChooseBuff += OnSetRandom;
        }

        public override void OnDisable()
        {
            HeroPathPVEManager.OnChooseBuff -= OnSetRandom;
        }
        private void OnSetRandom(uint obj)
        {
            // Any chosen buff closes the panel, and the id passed in is ignored.
            UIManager.HideModule(HotfixUIModuleName.HeroPathPVEBuffSelectPanel);
        }
        public override void Start()
        {
        }
    }
}
