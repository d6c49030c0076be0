/*
 * Shows a catalogue of skins in a virtual scrolling list that a camp tab bar narrows. Awake finds
 * the child objects and attaches the tab bar, scroll view, filter and loader. It also shows a
 * resource toolbar under the title. RefreshHeroList copies the skin definitions, keeps the
 * selected camp, sorts them, wraps each in a loop-item state and passes the list to the scroll
 * view through HeroListSVInit. Tab changes, filter callbacks and the hero-main close event all
 * lead back to that method. OnEnable and OnDisable add and remove the tab, item-select and exit
 * handlers as a pair.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class SkinBookPanel : IGameHotFixPanelInterface
    {
        private TabBar _campTabBar;
        private HotfixCurrencyLoopScrollView _heroListSV;
        private PrefabMount _prefabMount;
        private HeroFilterInfo _filterInfo;
        private GameObject _titleContainer;
        private UIDynamicLoader _uIDynamicLoader;
        private GameObject _exitButton;

        public override void Awake()
        {
            maskAlpha = 0.9f;
            Transform topTween = transform.Find("Title").Find("TopTween");
            // Puts the title's CloseButton into the host HotfixPanel's private field by name, so
            // this string must keep matching that field's name.
            ClassPrivateTool.SetPrivateField(gameObject.GetComponent<HotfixPanel>(), "_closeButton",
                topTween.Find("CloseButton").gameObject);
            _prefabMount = gameObject.GetComponent<PrefabMount>();

            // This later value is what maskAlpha holds once Awake finishes.
            maskAlpha = 0.6f;
            Transform downTween = transform.Find("DownTween");
            _campTabBar = downTween.Find("CampTabBar").AddComponent<TabBar>();
            _campTabBar.Initialize("item");
            _campTabBar.transform.AddComponent<TabBarAnimation>();

            _heroListSV = transform.Find("HeroScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            UIGrid grid = _heroListSV.transform.Find("Grid").GetComponent<UIGrid>();
            // The item prefab is looked up by the SkinBookItem type name, and the loop item added
            // to it records the same name in hotfixName.
            GameObject smallHeroItemGo = _prefabMount.GetGameObject(typeof(SkinBookItem).Name);
            smallHeroItemGo.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = typeof(SkinBookItem).Name;

            //虚拟列表
            _heroListSV.ConfigScrollView(smallHeroItemGo, ArrangeDirection.Vertical, grid.cellWidth, grid.cellHeight, 0,
                grid.maxPerLine);
            _heroListSV.isImmediately = true;
            _heroListSV.immediatelyNum = 15;

            _exitButton = transform.Find("ExitButton").gameObject;
            _titleContainer = topTween.Find("TitleContainer").gameObject;

            Transform centerTween = transform.Find("AlphaTween");
            _filterInfo = new HeroFilterInfo();
            _filterInfo.isShowCamp = false;
            // Filter callbacks go to OnFilterPanelBack, which ignores them while isEnable is
            // false.
            _filterInfo.callBack += OnFilterPanelBack;
            _uIDynamicLoader = gameObject.AddComponent<UIDynamicLoader>();

            // Needs _titleContainer, found above, because AddBar parents the toolbar under it.
            AddBar(1, 2);
        }

        /// <summary>
        /// Builds resource bar entries for the given ids and shows them as the ResourcesToolBar
        /// widget inside the title container.
        /// </summary>
        private void AddBar(params uint[] ids)
        {
            var toolbarInfoList = ComponentUtil.CreateResourceBar(ids);
            // 添加资源栏
            var toolBarInfo = new ResourcesToolBarInfo()
            {
                parent = _titleContainer,
                infoList = toolbarInfoList
            };
            UIManager.ShowWidget(WidgetID.ResourcesToolBar.ToString(),
                nameof(HeroListPanelResourcesToolBar), toolBarInfo);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Setting this back to true makes the next list build use the panel's sub-tween delay
            // again.
            _isListFirst = true;
            _heroListSV.gameObject.SetActive(true);
            RefreshHeroList();
            _filterInfo.RestSelect();
            _campTabBar.SelectIndex = 0;
        }

        private void OnCampChange(int index)
        {
            RefreshHeroList();
        }

        private void RefreshHeroList()
        {
            // The state list is reused between builds, so it is emptied first to avoid duplicate
            // rows.
            _heroStateList.Clear();
            List<ClothesDefinition> source =
                new List<ClothesDefinition>(ClothesDefined.GetInstance().newSkinList);
            // Tab index 0 keeps every skin; any other index keeps skins whose camp equals it, e.g.
            // index 2 keeps only camp 2.
            if (_campTabBar.SelectIndex != 0)
            {
                source = source.FindAll(p => { return p.camp == _campTabBar.SelectIndex; });
            }

            source.Sort(NewSkinManager.SortClothesBook);
            for (int i = 0; i < source.Count; i++)
            {
                ClothesDefinition info = source[i];
                HotfixCurrencyLoopBaseInfo state = new HotfixCurrencyLoopBaseInfo();
                state.hotfixExtendedDict = new Dictionary<string, object>();
                // Each row state carries its definition under the key "info".
                state.hotfixExtendedDict["info"] = info;
                _heroStateList.Add(state);
            }

            HeroListSVInit();
        }

        private void OnItemSelectEvent(GameObject go, bool arg2)
        {
        }

        private void OnFilterPanelBack(bool isChange)
        {
            // Returns early while the panel is disabled or when the filter reports no change.
            if (_filterInfo == null || !_filterInfo.isEnable)
            {
                return;
            }

            if (!isChange)
            {
                return;
            }

            RefreshHeroList();
        }


        /// <summary>
        /// Row states handed to the scroll view; rebuilt in place by RefreshHeroList.
        /// </summary>
        private List<HotfixCurrencyLoopBaseInfo> _heroStateList = new List<HotfixCurrencyLoopBaseInfo>();
        private bool _isListFirst = true;
        
        
        private void HeroListSVInit()
        {
            // Only the first build after Init is delayed by the panel's subTweenDelay; later
            // rebuilds use 0.
            _heroListSV.subTweenDelay = _isListFirst ? gameObject.GetComponent<HotfixPanel>().subTweenDelay : 0;
            _heroListSV.Init(_heroStateList, -1);
            _isListFirst = false;
        }

        private void OnHeroMainClose(object obj)
        {
            RefreshHeroList();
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
            _filterInfo.isEnable = false;
            _campTabBar.OnSelectChanged -= OnCampChange;
            // Set after OnCampChange is removed, so this reset cannot trigger a list rebuild
            // through that handler.
            _campTabBar.SelectIndex = -1;
            _heroListSV.OnItemSelectEvent -= OnItemSelectEvent;

            UIEventListener.Get(_exitButton).onClick -= OnExitButtonClick;

            StopAssetHeroMainCoroutine();
            // Also drops the HeroMainPanel close listener that would call OnHeroMainClose.
            UIManager.RemoveEventListener("HeroMainPanel", "OnClose",
                OnHeroMainClose);
        }


        public override void OnEnable()
        {
            _filterInfo.isEnable = true;
            _campTabBar.OnSelectChanged += OnCampChange;
            _heroListSV.OnItemSelectEvent += OnItemSelectEvent;

            UIEventListener.Get(_exitButton).onClick += OnExitButtonClick;
        }

        private void OnExitButtonClick(GameObject go)
        {
            UIManager.HideModule(HotfixUIModuleName.SkinBookPanel);
        }

        public override void Start()
        {
        }
    }
}
