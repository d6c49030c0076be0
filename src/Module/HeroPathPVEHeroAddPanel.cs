/*
 * Lists the heroes that can be added at one path node. Init expects an object array whose first
 * element is the node, and RefreshList builds one row for each entry in the node's addHero list.
 * Rows are created from the mounted prefab when needed and kept in _items. Reopening the panel
 * therefore reuses existing rows and hides any leftovers.
 */
using System.Collections.Generic;
using UnityEngine;
using hot;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Module;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class HeroPathPVEHeroAddPanel : IGameHotFixPanelInterface
    {
        PrefabMount _perfabMount;
        GameObject _heroPathPVEHeroAddItem;
        UIScrollView _ShopItemScrollViewSv;
        UIGrid _ShopItemScrollViewGrid;
        UILabel _desLabel;
        public List<HeroPathPVEHeroAddItem> _items = new List<HeroPathPVEHeroAddItem>();
        App.HeroPathPVE.HeroPathPVENode _heroPathPVENode;
        private void GenAwake()
        {
            _perfabMount = transform.GetComponent<PrefabMount>();
            _heroPathPVEHeroAddItem = _perfabMount.GetGameObject("HeroPathPVEHeroAddItem");
            _ShopItemScrollViewSv = transform.Find("_ShopItemScrollView").GetComponent<UIScrollView>();
            _ShopItemScrollViewGrid = transform.Find("_ShopItemScrollView/Grid").GetComponent<UIGrid>();
            _desLabel =  transform.Find("_desLabel").GetComponent<UILabel>();
        }
        public override void Awake()
        {
            GenAwake();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Any other argument, including null, leaves the current list as it is.
            if(obj is object[])
            {
                object[] objs = obj as object[];
                _heroPathPVENode = objs[0] as App.HeroPathPVE.HeroPathPVENode;
                RefreshList();
            }
        }
        public HeroPathPVEHeroAddItem GetItem(int idx)
        {
            // An existing entry at idx is reused. Otherwise a new row is appended, which lands at
            // idx because RefreshList asks for indices in order from 0.
            if (_items.Count > idx)
            {
                return _items[idx];
            }
            HotfixItem hotfixItem = NGUITools.AddChild(_ShopItemScrollViewGrid.gameObject, _heroPathPVEHeroAddItem).GetOrAddHComponent<HotfixItem>();
            hotfixItem.InitWithHotfixName(typeof(HeroPathPVEHeroAddItem).Name);
            var item = hotfixItem.panel as HeroPathPVEHeroAddItem;
            _items.Add(item);
            return item;
        }
        public void RefreshList()
        {
            List<HeroInfo> heros = _heroPathPVENode.addHero;
            for (int i = 0; i < heros.Count; i++)
            {
                HeroPathPVEHeroAddItem item = GetItem(i);
                item.gameObject.SetActive(true);
                // Slot numbers start at 1, so the hero at index 0 becomes slot 1.
                item.Init(heros[i], _heroPathPVENode, i + 1);
            }
            // Rows left over from a longer earlier list are hidden rather than destroyed.
            for (int i = heros.Count; i < _items.Count; i++)
            {
                _items[i].gameObject.SetActive(false);
            }
            _ShopItemScrollViewSv.ResetPosition();
            _ShopItemScrollViewGrid.Reposition();
        }
        public override void OnClose(GameObject button = null)
        {
        }
        public override void Start()
        {
        }
        public override void OnDestory()
        {
        }
        public override void OnEnable()
        {
        }
        public override void OnDisable()
        {
        }
    }
}
