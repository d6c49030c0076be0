/*
 * Confirms the decomposition of a list of skin uids. Init receives the uids, and
 * RefreshClothesList looks each one up, totals the items that decomposing would return into a
 * pooled reward grid, and fills a scroll view with the skins. A warning label appears when any
 * listed skin has star 5 or higher or a nonzero heroUid. The OK button sends the whole uid list
 * with NewSkinManager.ReqRobotDispose. The panel hides itself when NewSkinManager raises
 * OnNewSkinDecompose or when Cancel is clicked.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Cache;
using Dalnoro.App.Loader;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class DisposeSkinPanel : IGameHotFixPanelInterface
    {
        private HotfixCurrencyLoopScrollView _heroListSV;
        private List<HotfixCurrencyLoopBaseInfo> _heroStateList = new List<HotfixCurrencyLoopBaseInfo>();
        private PrefabMount _prefabMount;
        private bool _isListFirst = true;
        private UIDynamicLoader _uIDynamicLoader;
        private GameObject _disposeLabel;
        private GameObject _cancelButton;
        private GameObject _okDisposeButton;
        private List<uint> _ids;
        /// <summary>
        /// Pool of reward-grid rows, kept across refreshes and grown only when more distinct return
        /// items are needed.
        /// </summary>
        private List<DisposeSkinGetItem> _getList = new List<DisposeSkinGetItem>();
        /// <summary>
        /// Prefab from PrefabMount for new reward-grid rows, cloned under _grid.
        /// </summary>
        private GameObject DisposeSkinGetItem;
        private UIGrid _grid;
        
        public override void Awake()
        {
            _disposeLabel = transform.Find("DisposeLabel").gameObject;
            _cancelButton = transform.Find("CancelButton").gameObject;
            _cancelButton.SetActive(false);
            _okDisposeButton = transform.Find("OkDisposeButton").gameObject;

            maskAlpha = 0.9f;
            Transform tweenTransform = transform.Find("Title").Find("TopTween");
            // The panel's close button lives under Title/TopTween, so it is assigned to
            // HotfixPanel's private _closeButton field through SetPrivateField.
            gameObject.GetComponent<HotfixPanel>().SetPrivateField("_closeButton", tweenTransform.Find("CloseButton").gameObject);
            _prefabMount = gameObject.GetComponent<PrefabMount>();

            maskAlpha = 0.6f;

            DisposeSkinGetItem = _prefabMount.GetGameObject(typeof(DisposeSkinGetItem).Name);

            _heroListSV = transform.Find("HeroScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            var grid = _heroListSV.transform.Find("Grid").GetComponent<UIGrid>();

            var itemPrefab = _prefabMount.GetGameObject(typeof(DisposeSkinItem).Name);
            // Tagging the prefab with HotfixCurrencyLoopBaseItem and this hotfixName makes each
            // row the scroll view creates host a DisposeSkinItem panel.
            itemPrefab.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = typeof(DisposeSkinItem).Name;
            _heroListSV.ConfigScrollView(itemPrefab, ArrangeDirection.Down, grid.cellWidth, grid.cellHeight, maxPerLine: grid.maxPerLine, isNoLayout: false);
            _heroListSV.isImmediately = true;
            _heroListSV.immediatelyNum = 15;
            _uIDynamicLoader = gameObject.AddComponent<UIDynamicLoader>();

            _grid = transform.Find("Grid").GetComponent<UIGrid>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            _ = HeroListFlag.List;
            // Expects a List<uint> of skin uids; the as-cast yields null for any other argument.
            _ids = obj as List<uint>;
            // Marks the next list fill as the first, so it uses the panel's entrance tween delay.
            _isListFirst = true;
            _heroListSV.gameObject.SetActive(true);
            RefreshClothesList();
        }

        private void RefreshClothesList()
        {
            _heroStateList.Clear();
            bool showWarn = false;
            List<ClothesInfo> clothesInfos = new List<ClothesInfo>();
            List<ItemGetInfo> returnList = new List<ItemGetInfo>();
            for (int i = 0; i < _ids.Count; i++)
            {
                // Uids with no cached skin are skipped entirely: they add no returns and no row.
                var info = NewSkinManager.GetInfoByUid(_ids[i]);
                if (info != null)
                {
                    if (info.definition.star >= 5 || info.heroUid != 0)
                    {
                        showWarn = true;
                    }
                    // Returns depend on the skin's star and its current level.
                    var expDef = ClothesExpDefined.GetInstance().GetRobotExpDefByLevel(info.definition.star, info.level);
                    if (expDef != null && expDef.returnId != null && expDef.returnNum != null)
                    {
                        for (int j = 0; j < expDef.returnId.Length; j++)
                        {
                            // Pairs returnId[j] with returnNum[j]; ids past the end of returnNum
                            // are ignored.
                            if (j < expDef.returnNum.Length)
                            {
                                // Merges by item id across all skins: two skins each returning
                                // item 101, with counts 20 and 30, produce one entry with count
                                // 50.
                                var getInfo = returnList.Find(p => p.id == expDef.returnId[j]);
                                if (getInfo == null)
                                {
                                    getInfo = new ItemGetInfo();
                                    getInfo.type = 5;
                                    getInfo.id = expDef.returnId[j];
                                    returnList.Add(getInfo);
                                }
                                getInfo.count += expDef.returnNum[j];
                            }
                        }
                    }
                    clothesInfos.Add(info);
                }
            }
            for (int i = 0; i < returnList.Count; i++)
            {
                DisposeSkinGetItem item = null;
                // Reuses pooled rows in order and creates new ones only past the pool's end; rows
                // beyond returnList.Count are hidden below rather than destroyed.
                if (i < _getList.Count)
                {
                    item = _getList[i];
                    item.gameObject.SetActive(true);
                }
                else
                {
                    var hotfixItem = NGUITools.AddChild(_grid.gameObject, DisposeSkinGetItem).GetComponent<HotfixItem>();
                    // A freshly cloned HotfixItem may not have its panel yet, in which case the
                    // panel is created by type name before use.
                    if (hotfixItem.panel == null)
                    {
                        hotfixItem.InitWithHotfixName(typeof(DisposeSkinGetItem).Name);
                    }
                    item = hotfixItem.panel as DisposeSkinGetItem;
                    _getList.Add(item);
                }
                item.Init(returnList[i]);
            }
            for (int i = returnList.Count; i < _getList.Count; i ++)
            {
                _getList[i].gameObject.SetActive(false);
            }
            // Repositioned after rows are shown or hidden so the visible rewards pack together.
            _grid.Reposition();

            for (int i = 0; i < clothesInfos.Count; i++)
            {
                var info = clothesInfos[i];
                var loopInfo = new HotfixCurrencyLoopBaseInfo();
                loopInfo.hotfixExtendedDict = new Dictionary<string, object>();
                loopInfo.hotfixExtendedDict["info"] = info;
                _heroStateList.Add(loopInfo);
            }
            _disposeLabel.SetActive(showWarn);
            HeroListSVInit();
        }

        private void OnItemSelectEvent(GameObject go, bool arg2)
        {
            // Rows are cast to DisplaySkinItem, the base of DisposeSkinItem, and asked to GetInfo
            // on selection.
            var item = go.GetComponent<HotfixCurrencyLoopBaseItem>().panel as DisplaySkinItem;
            if (item != null)
            {
                item.GetInfo();
            }
        }

        private void HeroListSVInit()
        {
            // Only the first fill after Init borrows the panel's subTweenDelay; later refreshes
            // play rows with no delay.
            _heroListSV.subTweenDelay = _isListFirst ? gameObject.GetComponent<HotfixPanel>().subTweenDelay : 0;
            _heroListSV.Init(_heroStateList,0,true);
            _isListFirst = false;
        }

        private void OnHeroMainClose(object obj)
        {
            RefreshClothesList();
        }

        private void StopAssetHeroMainCoroutine()
        {
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            _heroListSV.OnItemSelectEvent -= OnItemSelectEvent;
            StopAssetHeroMainCoroutine();
            UIManager.RemoveEventListener("HeroMainPanel", "OnClose", OnHeroMainClose);
            UIEventListener.Get(_okDisposeButton).onClick -= OnDisposeButtonClick;
            UIEventListener.Get(_cancelButton).onClick -= OnCancelButtonClick;
            NewSkinManager.OnNewSkinDecompose -= OnDispose;
        }

        public override void OnEnable()
        {
            _heroListSV.OnItemSelectEvent += OnItemSelectEvent;
            UIEventListener.Get(_okDisposeButton).onClick += OnDisposeButtonClick;
            UIEventListener.Get(_cancelButton).onClick += OnCancelButtonClick;
            NewSkinManager.OnNewSkinDecompose += OnDispose;
        }

        /// <summary>
        /// The panel closes on the decompose notification rather than right after the request is
        /// sent.
        /// </summary>
        private void OnDispose()
        {
            UIManager.HideModule(HotfixUIModuleName.DisposeSkinPanel);
        }

        private void OnCancelButtonClick(GameObject go)
        {
            UIManager.HideModule(HotfixUIModuleName.DisposeSkinPanel);
        }

        private void OnDisposeButtonClick(GameObject go)
        {
            // Sends every uid passed to Init, including any that had no cached info and were left
            // out of the list.
            NewSkinManager.ReqRobotDispose(_ids);
        }

        public override void Start()
        {

        }
    }
}
