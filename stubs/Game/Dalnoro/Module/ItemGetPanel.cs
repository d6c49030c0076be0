// Stand-in for the client's ItemGetPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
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

        public override void Init(object obj = null, bool isResume = false)
        {
        }

        public void InitHeroGet()
        {
        }

        public void InitItemGet()
        {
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
