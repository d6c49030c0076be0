/*
 * A close-button panel that lists every attribute definition that has a "des" entry, sorted by the
 * "sortId" key. Awake takes the spacing from the scene's UIGrid and then removes that grid, so the
 * rows are placed only by HeroAttrDesItem's manual stacking. Init fills the list once: it reuses
 * the existing children, adds more from the prefab when needed and hides any extras. Then it hands
 * every row the shared position dictionary, in order, so that each row can stack under the one
 * before it.
 */
using System;
using System.Collections.Generic;
using Qingame.Sproto;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Item;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    class HeroAttrDesPanel : IGameHotFixPanelInterface
    {
        private GameObject _closeBtn;
        private UIScrollView _sv;
        private Transform _grid;
        private List<HotfixItem> _list;
        private GameObject _itemGo;
        private bool _isInit;
        /// <summary>
        /// Extra vertical gap between rows, taken from the grid's cell height minus 38.
        /// </summary>
        private float _value;
        /// <summary>
        /// Shared by every row: key i holds the y position where row i + 1 starts.
        /// </summary>
        private Dictionary<int, int> _dic;

        public override void Awake()
        {
            _itemGo = transform.GetComponent<PrefabMount>().GetGameObject("HeroAttrDesItem");
            _closeBtn = transform.Find("CloseButton").gameObject;
            _sv = transform.Find("Scroll View").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("UIGrid");
            var tempGrid = _grid.GetComponent<UIGrid>();
            if (tempGrid != null)
            {
                _value = tempGrid.cellHeight - 38;
                // The UIGrid is destroyed so that it cannot reposition the children and undo the
                // manual layout.
                UnityEngine.Object.Destroy(tempGrid);
            }
            _list = new List<HotfixItem>();
            // Children that are already under the grid become reusable rows, and each one gets a
            // HotfixItem if it has none.
            for (int i = 0; i < _grid.transform.childCount; i++)
            {
                HotfixItem item = null;
                var tran = _grid.GetChild(i);
                item = tran.GetComponent<HotfixItem>();
                if (item == null)
                {
                    item = tran.AddComponent<HotfixItem>();
                }
                
                item.InitWithHotfixName(typeof(HeroAttrDesItem).Name);
                _list.Add(item);
            }
            _isInit = false;
            // Tapping the mask does not close this panel; only the close button hides it.
            maskClickClose = false;
            _dic = new Dictionary<int, int>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            
            // The list is built only once per panel instance; later Init calls leave it as it is.
            if(_isInit)
            {
                return;
            }
            var attrList = AttributeDefined.GetInstance().list;
            if (attrList == null || attrList.Count <= 0)
            {
                // This returns before _isInit is set, so a later Init tries again once attribute
                // data exists.
                return;
            }
            var tParamList = new List<HotfixSortUtilInfo>();
            for (int i = 0; i < attrList.Count; i++)
            {
                AttributeDefinition attrDef = attrList[i];

                if (attrDef.passHotData.ContainsKey("des"))
                {
                    var info = new HotfixSortUtilInfo();
                    string sortIdStr;
                    if(attrDef.passHotData.TryGetValue("sortId",out sortIdStr))
                    {
                        info.parameter5 = sortIdStr.ToInt32();
                    }
                    else
                    {
                        // A missing sortId gets the largest possible key, so those definitions
                        // sort as if they were the largest.
                        info.parameter5 = Int64.MaxValue;
                    }

                    info.obj = attrDef;
                    tParamList.Add(info);
                }
            }

            HotfixSortUtil.HotfixSortUtil1(tParamList, 1);
            for (int i = 0; i < tParamList.Count; i++)
            {
                HotfixItem item = null;
                // If there are more definitions than existing rows, new rows are made from the
                // HeroAttrDesItem prefab and kept in _list for reuse.
                if (i >= _list.Count)
                {
                    var go = NGUITools.AddChild(_grid.gameObject, _itemGo);
                    item = go.GetComponent<HotfixItem>();
                    if(item == null)
                    {
                        item = go.AddComponent<HotfixItem>();
                    }
                    item.InitWithHotfixName(typeof(HeroAttrDesItem).Name);
                    _list.Add(item);
                }
                else
                {
                    item = _list[i];
                }
                item.gameObject.SetActive(true);
                (item.panel as HeroAttrDesItem).Init(tParamList[i].obj as AttributeDefinition, _value, i, _dic);
            }
            // Rows beyond the number of definitions stay in the hierarchy but are hidden.
            for (int i = tParamList.Count; i < _grid.transform.childCount; i++)
            {
                _grid.GetChild(i).gameObject.SetActive(false);
            }
            // The scroll view is reset after all rows are placed so that it starts at the top of
            // the new content.
            _sv.ResetPosition();
            _isInit = true;
        }

        public override void OnClose(GameObject button = null)
        {
            
        }

        public override void OnDestory()
        {
            
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_closeBtn).onClick -= OnCloseClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_closeBtn).onClick += OnCloseClick;
        }

        void OnCloseClick(GameObject go)
        {
            UIManager.HideModule("HeroAttrDesPanel");
        }

        public override void Start()
        {
        }
    }
}
