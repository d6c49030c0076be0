/*
 * Opens a hero picker for a fetter: the caller passes a HeroNexusSelectHeroOpenParm with the
 * required slots, the candidate heroes and callbacks. The top row of HeroNexusSelectHeroNeedItem
 * slots is drawn from needList, and the scroll list is drawn from sourceData, with each entry
 * carrying the caller's click callback. Init subscribes to RefreshShowEvent and OnDisable
 * unsubscribes, so the caller can redraw the slots after changing needList. Confirm only invokes
 * the caller's callback, while cancel hides the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class HeroNexusSelectHeroOpenParm
    {
        public List<HeroNexusNeedHeroInfo> needList;
        public List<HeroNexusSelectHeroInfo> sourceData;
        public Action<HeroNexusSelectHeroInfo> clickItemCallback;
        public Action clickConfimCallback;
        /// <summary>
        /// Raised by the caller; while the panel is subscribed it redraws the required-hero row.
        /// </summary>
        public Action RefreshShowEvent;
    }

    public class HeroNexusSelectHeroInfo
    {
        public HeroInfo heroInfo;
        public bool isLockShow;
        public bool isFetterFlag;
        public int selectIndex = -1;
    }

    public class HeroNexusNeedHeroInfo
    {
        public uint unitid;
        public uint rank;
        /// <summary>
        /// Null while the slot is unfilled; the panel then passes uid 0, so the slot stays grayed.
        /// </summary>
        public HeroInfo heroInfo;
    }

    class HeroNexusSelectHeroPanel : IGameHotFixPanelInterface
    {
        public GameObject CancelBtn;
        public UIScrollView _sv;
        public UIGrid _grid;
        public HotfixCurrencyLoopScrollView itemSv;
        public GameObject confirmBtn;
        public List<HeroNexusSelectHeroNeedItem> needHeroList = new List<HeroNexusSelectHeroNeedItem>();
        public UIGrid _needHeroGrid;
        public GameObject needItemGameObjectPrefab;
        public HeroNexusSelectHeroOpenParm _parm;
        public override void Awake()
        {
            maskClickClose = false;
            var prefab = transform.GetComponent<PrefabMount>();
            confirmBtn = transform.Find("ConfirmBtn").gameObject;
            CancelBtn = transform.Find("CanCelBtn").gameObject;
            _sv = transform.Find("Scroll View").GetComponent<UIScrollView>();
            _grid = transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
            _needHeroGrid = transform.Find("NeedHeroList").GetComponent<UIGrid>();
            itemSv = _sv.transform.AddComponent<HotfixCurrencyLoopScrollView>();
            needItemGameObjectPrefab = prefab.GetGameObject(typeof(HeroNexusSelectHeroNeedItem).Name);
            var itemGameObjectPrefab = prefab.GetGameObject(typeof(HeroNexusSelectHeroItem).Name);
            itemSv.ConfigScrollView(itemGameObjectPrefab, ArrangeDirection.Horizontal, _grid.cellWidth, _grid.cellHeight, 0, _grid.maxPerLine, false);
        }
        
        public override void Init(object obj = null, bool isResume = false)
        {
            // obj must be a HeroNexusSelectHeroOpenParm; the subscription made here is the one
            // OnDisable removes.
            _parm = obj as HeroNexusSelectHeroOpenParm;
            _parm.RefreshShowEvent += RefreshShow;
            RefreshNeedHeroShow(_parm);
            RefreshList();
        }

        /// <summary>
        /// Slot i shows needList[i]; for example, with four pooled slots and two needs, slots 0-1
        /// are set up again and slots 2-3 hidden before the grid is laid out.
        /// </summary>
        public void RefreshNeedHeroShow(HeroNexusSelectHeroOpenParm parm)
        {
            for (int i = 0; i < parm.needList.Count; i++)
            {
                var component = GetNeedItem(i);
                if (parm.needList[i].heroInfo != null)
                {
                    component.Init(parm.needList[i].unitid, parm.needList[i].rank, parm.needList[i].heroInfo.uid);
                } else
                {
                    component.Init(parm.needList[i].unitid, parm.needList[i].rank, 0);
                }
                
            }

            for (var i = parm.needList.Count; i < needHeroList.Count; i++)
            {
                needHeroList[i].gameObject.SetActive(false);
            }
            _needHeroGrid.Reposition();
        }

        /// <summary>
        /// Reactivates a pooled slot when one exists at index; otherwise it instantiates the prefab
        /// under the grid and appends it. Callers request indices in order from 0, so the new slot
        /// lands at position index.
        /// </summary>
        public HeroNexusSelectHeroNeedItem GetNeedItem(int index)
        {
            if (needHeroList.Count > index)
            {
                needHeroList[index].gameObject.SetActive(true);
                return needHeroList[index];
            }
            var item = global::NGUITools.AddChild(_needHeroGrid.gameObject, needItemGameObjectPrefab).transform.GetOrAddHotfixItemComponent<HeroNexusSelectHeroNeedItem>();
            needHeroList.Add(item);
            return item;
        }

        public void RefreshList()
        {

            // All entries share the same click callback; the list is rebuilt from sourceData on
            // each call, so changes to sourceData appear only after another RefreshList.
            var showlist = new List<HotfixCurrencyLoopBaseInfo>();

            foreach (var info in _parm.sourceData)
            {
                var baseInfo = new HotfixCurrencyLoopBaseInfo();
                baseInfo.hotfixExtendedDict = new Dictionary<string, object>();
                baseInfo.hotfixExtendedDict["info"] = info;
                baseInfo.hotfixExtendedDict["onClickItemCallback"] = _parm.clickItemCallback;
                showlist.Add(baseInfo);
            }

            itemSv.Init(showlist); ;

        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnEnable()
        {
            UIEventListener.Get(CancelBtn).onClick += OnClickClose;
            UIEventListener.Get(confirmBtn).onClick += OnClickConfirm;
        }

        public override void OnDisable()
        {
            if (_parm != null)
            {
                _parm.RefreshShowEvent -= RefreshShow;
            }
            
            UIEventListener.Get(CancelBtn).onClick -= OnClickClose;
            UIEventListener.Get(confirmBtn).onClick -= OnClickConfirm;
        }
        void OnClickConfirm(GameObject go)
        {
            // Either the parameter or its callback may be null; the panel stays open in both
            // cases.
            _parm?.clickConfimCallback?.Invoke();
        }
        public override void Start()
        {
        }

        public void RefreshShow()
        {
            RefreshNeedHeroShow(_parm);
        }
        void OnClickClose(GameObject go)
        {
            UIManager.HideModule(HotfixUIModuleName.HeroNexusSelectHeroPanel);
        }
    }
}
