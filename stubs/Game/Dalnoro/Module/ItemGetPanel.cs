// Stand-in for the client's ItemGetPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// The client's property type of a hero card appears nowhere in src: every entry got is listed as an item.
// Left empty: InitHeroGet, OnHeroFristCardOverEvent (src's patch replaces them whole).
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ItemGetPanel : BasePanel
    {
        private List<ItemGetInfo> _list;
        private GameObject _itemImgTitle;
        private GameObject _heroImgTitle;
        private UIGrid _grid;
        private List<ItemGetInfo> _heroGetList;
        private List<ItemGetInfo> _itemGetList;
        private UIScrollView _scrollView;
        private List<ItemGetItem> _itemList;
        private int _viewCount;
        private bool _isCanFinish;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        // Opened with { title, the entries got, style } or the entries alone: the items are made, then the hero cards shown.
        public override void Init(object obj = null, bool isResume = false)
        {
            object[] args = obj as object[];
            _list = (args != null && args.Length > 1 ? args[1] : obj) as List<ItemGetInfo> ?? new List<ItemGetInfo>();
            _itemGetList = new List<ItemGetInfo>(_list);
            _heroGetList = new List<ItemGetInfo>();
            InitItemGet();
            InitHeroGet();
        }

        public void InitHeroGet()
        {
        }

        // One item under the grid for each entry got.
        public void InitItemGet()
        {
            _itemList.Clear();
            foreach (ItemGetInfo info in _itemGetList)
            {
                GameObject go = NGUITools.AddChild(_grid.gameObject, ItemGameObject);
                ItemGetItem item = go.GetComponent<ItemGetItem>() ?? go.AddComponent<ItemGetItem>();
                item.Init(info);
                _itemList.Add(item);
            }
            _grid.Reposition();
        }

        public override void OnClose(GameObject go)
        {
            base.OnClose(go);
        }

        public void OnHeroFristCardOverEvent()
        {
        }

        public GameObject ItemGameObject;

        public enum SHOW_STYLE
        {
            GET = 0,
            OBTAIN = 1,
        }
    }
}
