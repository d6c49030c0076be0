/*
 * Builds the rows of a scrolling picker for titles, honors, skins and faeries, plus two help-page
 * lists. Each picker row gets its definition from the "def" entry of
 * HotfixCurrencyLoopBaseInfo.hotfixExtendedDict in Init. RefreshUI then draws the icon and sets
 * the selected, in-use and lock overlays from HeadImgChangePanel.selectId, HotfixUserManager and
 * an unlock check. Rows subscribe to a HotfixUserManager update event in OnEnable and drop it in
 * OnDisable, so only active rows react. The quick-butler list builds one row per
 * QuickButlerManager.typeDict entry, stores each on/off choice through HotfixPlayerPrefsUtil and
 * sends the chosen entries in one request; the opening list shows rows for a fixed list of
 * function ids.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Cache;
using Dalnoro.App.Util;
using Dalnoro.App.Misc;
using Dalnoro.App.Loader;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.App.Activity;
using Dalnoro.App.Award;
using Dalnoro.App.User;
using Dalnoro.App.Chat;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.App.Faeries;
using Dalnoro.App.Shop;
using Dalnoro.Module;
using Dalnoro.App.Guide;
using Dalnoro.App.Property;
using Random = UnityEngine.Random;
using Dalnoro.App.Rank;

namespace Dalnoro.Module {
    //--------------称号--------------------
    public class HeadImgChangeTitleItem : IGameHotFixLoopItemInterface {
        /// <summary>
        /// Title row. Its in-use and lock overlays sit under a child "Panel" layered above the
        /// list's panel, and the in-use overlay has a label telling which of the two title slots
        /// holds this entry.
        /// </summary>
        private GameObject _selectSprite;
        private GameObject _inUse;
        private GameObject _lock;
        private UISmallDynamicLoader _loader;
        private UIPanel _panel;
        private UILabel _uselabel;

        /// <summary>
        /// Write-only properties that toggle the overlay GameObjects; there is no backing value, so
        /// they cannot be read back.
        /// </summary>
        private bool isSelect { set { _selectSprite.SetActive(value); } }
        private bool inUse { set { _inUse.SetActive(value); } }

        /// <summary>
        /// 对应的数据
        /// </summary>
        private CustomizeShowDefinition _def;

        public CustomizeShowDefinition def {
            get { return _def; }
        }

        /// <summary>
        /// Stored by Init; only its extended dictionary is read in this class.
        /// </summary>
        private HotfixCurrencyLoopBaseInfo _baseInfo;

        public override void Awake() {
            Transform iconForm = this.gameObject.transform;
            _selectSprite = iconForm.Find("SelectSprite").gameObject;
            UIPanel panel = gameObject.transform.Find("Panel").GetComponent<UIPanel>();
            _inUse = panel.transform.Find("InUse").gameObject;
            _lock = panel.transform.Find("Lock").gameObject;
            // The icon loader is added as a component in Awake, so Awake must run once per row
            // object or the Icon child would collect extra loaders.
            _loader = iconForm.Find("Icon").AddComponent<UISmallDynamicLoader>();
            _loader.offsetOrder = 1;
            // Nearest UIPanel on this row or its ancestors; the inner panel and the icon loader
            // are both layered relative to it.
            _panel = iconForm.GetComponentInParent<UIPanel>();
            panel.addOrder = 2;
            // Example: an enclosing panel with depth 5 and sortingOrder 10 gives the inner panel
            // depth 6 and sortingOrder 12, so the overlays draw above the list.
            panel.depth = _panel.depth + 1;
            panel.sortingOrder = _panel.sortingOrder + 2;
            _uselabel = _inUse.transform.Find("Label").GetComponent<UILabel>();
        }


        /// <summary>
        /// If hotfixExtendedDict is null or has no "def" key, _def keeps its previous value. A
        /// value of another type becomes null through as, and RefreshUI then returns without
        /// drawing.
        /// </summary>
        public override void Init(object obj) {
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            object defObj;
            if (_baseInfo.hotfixExtendedDict != null && _baseInfo.hotfixExtendedDict.TryGetValue("def", out defObj))
                _def = defObj as CustomizeShowDefinition;
        }

        public override void OnDestory() {

        }

        public override void OnDisable() {
            // Both events use the same handler. Removing it here mirrors OnEnable, so a disabled
            // or pooled row stops reacting to title changes.
            HotfixUserManager.OnAttrTitleUpdate -= OnTitleUpdate;
            HotfixUserManager.OnTitleUpdate -= OnTitleUpdate;
        }

        public override void OnEnable() {
            HotfixUserManager.OnAttrTitleUpdate += OnTitleUpdate;
            HotfixUserManager.OnTitleUpdate += OnTitleUpdate;
        }

        /// <summary>
        /// The id argument is ignored; the row recomputes its state from the current
        /// HotfixUserManager.titleId and AttrTitle.
        /// </summary>
        private void OnTitleUpdate(uint id) {
            if (_def == null) return;
            RefresgUse();
        }

        private void RefresgUse() {
            // One title can fill both slots. Example: with titleId 7, AttrTitle 7 and itemId 7 the
            // label key is "穿戴使用中"; with AttrTitle 3 it is "穿戴中". When neither slot matches, the
            // overlay is hidden and the label text is left as it was.
            inUse = _def.itemId == HotfixUserManager.titleId || _def.itemId == HotfixUserManager.AttrTitle;
            if (_def.itemId == HotfixUserManager.titleId && _def.itemId == HotfixUserManager.AttrTitle)
                _uselabel.text = LangDefined.GetText("穿戴使用中");
            else if (_def.itemId == HotfixUserManager.titleId)
                _uselabel.text = LangDefined.GetText("穿戴中");
            else if (_def.itemId == HotfixUserManager.AttrTitle)
                _uselabel.text = LangDefined.GetText("使用中");
        }

        /// <summary>
        /// Called by the list when the selection moves. RefreshUI derives the same flag from
        /// HeadImgChangePanel.selectId.
        /// </summary>
        public override void OnItemSelected(bool flag) {
            isSelect = flag;
        }

        //播放起始动画
        public override void PlayStartTween(float delay, float time) {


        }

        //界面刷新
        public override void RefreshUI() {
            // A row whose Init found no usable definition draws nothing and keeps its earlier
            // overlay states.
            if (_def == null) return;
            isSelect = _def.itemId == HeadImgChangePanel.selectId;
            RefresgUse();
            bool canUse = IsCanUsed();
            // The lock overlay shows when UserManager.IsHeadOrBorderOrBackgroundUnLock returns
            // false for this definition.
            _lock.SetActive(!canUse);
            _loader.lang = LangManager.systemLang;
            // Loads the resource named by resId from the "Dynamic/HeadBorder" group into the icon
            // under _panel, using the current system language.
            _loader.Init(_loader.gameObject, _panel, "Dynamic/HeadBorder", _def.resId, false);
        }

        private bool IsCanUsed() {
            return UserManager.IsHeadOrBorderOrBackgroundUnLock(def);
        }

        public override void Start() {
        }
    }

    //--------------荣誉--------------------
    public class HeadImgChangeHonorItem : IGameHotFixLoopItemInterface {
        /// <summary>
        /// Honor row. Its layout and layering match the title row, but it has one in-use state,
        /// compared with HotfixUserManager.honorId, and no label.
        /// </summary>
        private GameObject _selectSprite;
        private GameObject _inUse;
        private GameObject _lock;
        private UISmallDynamicLoader _loader;
        private UIPanel _panel;
        private bool isSelect { set { _selectSprite.SetActive(value); } }
        private bool inUse { set { _inUse.SetActive(value); } }

        /// <summary>
        /// 对应的数据
        /// </summary>
        private CustomizeShowDefinition _def;

        public CustomizeShowDefinition def {
            get { return _def; }
        }

        private HotfixCurrencyLoopBaseInfo _baseInfo;

        public override void Awake() {
            Transform iconForm = this.gameObject.transform;
            _selectSprite = iconForm.Find("SelectSprite").gameObject;
            UIPanel panel = gameObject.transform.Find("Panel").GetComponent<UIPanel>();
            _inUse = panel.transform.Find("InUse").gameObject;
            _lock = panel.transform.Find("Lock").gameObject;
            _loader = iconForm.Find("Icon").AddComponent<UISmallDynamicLoader>();
            _loader.offsetOrder = 1;
            _panel = iconForm.GetComponentInParent<UIPanel>();
            panel.addOrder = 2;
            panel.depth = _panel.depth + 1;
            panel.sortingOrder = _panel.sortingOrder + 2;
        }


        public override void Init(object obj) {
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            object defObj;
            if (_baseInfo.hotfixExtendedDict != null && _baseInfo.hotfixExtendedDict.TryGetValue("def", out defObj))
                _def = defObj as CustomizeShowDefinition;
        }

        public override void OnDestory() {

        }

        public override void OnDisable() {
            HotfixUserManager.OnTitleUpdate -= OnTitleUpdate;
        }

        public override void OnEnable() {
            // Listens to OnTitleUpdate, the same event the title row uses; the handler compares
            // against honorId instead.
            HotfixUserManager.OnTitleUpdate += OnTitleUpdate;
        }

        /// <summary>
        /// The id argument is ignored; the overlay is recomputed from HotfixUserManager.honorId.
        /// </summary>
        private void OnTitleUpdate(uint id) {
            if (_def == null) return;
            inUse = _def.itemId == HotfixUserManager.honorId;
        }

        public override void OnItemSelected(bool flag) {
            isSelect = flag;
        }

        //播放起始动画
        public override void PlayStartTween(float delay, float time) {

        }

        //界面刷新
        public override void RefreshUI() {
            if (_def == null) return;
            isSelect = _def.itemId == HeadImgChangePanel.selectId;
            inUse = _def.itemId == HotfixUserManager.honorId;
            bool canUse = IsCanUsed();
            _lock.SetActive(!canUse);
            _loader.lang = LangManager.systemLang;
            _loader.Init(_loader.gameObject, _panel, "Dynamic/HeadBorder", _def.resId, false);
        }

        private bool IsCanUsed() {
            return UserManager.IsHeadOrBorderOrBackgroundUnLock(def);
        }

        public override void Start() {
        }
    }

    //--------------角色--------------------
    public class HeadImgChangeModelItem : IGameHotFixLoopItemInterface {
        /// <summary>
        /// Skin row. Its icon is a HeroCard bound to a SkinDefinition, its overlays are direct
        /// children instead of sitting under an inner panel, and it matches on def.id rather than
        /// itemId.
        /// </summary>
        private GameObject _selectSprite;
        private GameObject _inUse;
        private GameObject _lock;
        private HeroCard _card;
        /// <summary>
        /// 对应的数据
        /// </summary>
        private SkinDefinition _def;

        public SkinDefinition def {
            get { return _def; }
        }

        private bool isSelect { set { _selectSprite.SetActive(value); } }
        private bool inUse { set { _inUse.SetActive(value); } }

        private HotfixCurrencyLoopBaseInfo _baseInfo;

        public override void Awake() {
            Transform iconForm = this.gameObject.transform;
            _selectSprite = iconForm.Find("SelectSprite").gameObject;
            _inUse = iconForm.Find("InUse").gameObject;
            _lock = iconForm.Find("Lock").gameObject;
        }


        public override void Init(object obj) {
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            object defObj;
            if (_baseInfo.hotfixExtendedDict != null && _baseInfo.hotfixExtendedDict.TryGetValue("def", out defObj))
                _def = defObj as SkinDefinition;
        }

        public override void OnDestory() {

        }

        public override void OnDisable() {
            HotfixUserManager.OnModelUpdate -= OnModelUpdate;
        }

        public override void OnEnable() {
            HotfixUserManager.OnModelUpdate += OnModelUpdate;
        }

        /// <summary>
        /// The id argument is ignored; the overlay compares def.id with the current
        /// HotfixUserManager.modelId.
        /// </summary>
        private void OnModelUpdate(uint id) {
            if (_def == null) return;
            inUse = _def.id == HotfixUserManager.modelId;
        }

        public override void OnItemSelected(bool flag) {
            isSelect = flag;
        }

        //播放起始动画
        public override void PlayStartTween(float delay, float time) {

        }

        //界面刷新
        public override void RefreshUI() {
            if (_def == null) return;
            // Renames the row object to the skin id, so an id of 1203 gives the name "1203".
            gameObject.name = _def.id.ToString();
            isSelect = _def.id == HeadImgChangePanel.selectId;
            inUse = _def.id == HotfixUserManager.modelId;
            bool canUse = IsCanUsed();
            _lock.SetActive(!canUse);
            // The card is created on the first refresh and reused afterwards with each new
            // definition. The name, level and star flags are set only at creation.
            if (_card == null) {
                _card = AssetManager.AddUIComponent<HeroCard>(gameObject.transform.Find("Icon").gameObject);
                _card.isShowName = false;
                _card.isShowLevel = false;
                _card.isShowStar = false;
            }
            _card.Init(_def);
        }

        private bool IsCanUsed() {
            // The lock overlay shows when UserUtil.IsCanUseSkin rejects this skin.
            return UserUtil.IsCanUseSkin(_def);
        }

        public override void Start() {
        }
    }

    //--------------花仙--------------------
    public class HeadImgChangeFaeriesItem : IGameHotFixLoopItemInterface {
        /// <summary>
        /// Faerie row. Its icon is a CommonIcon taken from a shared pool while the row is visible.
        /// </summary>
        private GameObject _selectSprite;
        private GameObject _inUse;
        private GameObject _lock;

        private CommonIcon _icon;
        /// <summary>
        /// 对应的数据
        /// </summary>
        private FaeriesDefinition _def;
        public FaeriesDefinition def {
            get { return _def; }
        }

        private bool isSelect { set { _selectSprite.SetActive(value); } }
        private bool inUse { set { _inUse.SetActive(value); } }

        private HotfixCurrencyLoopBaseInfo _baseInfo;

        public override void Awake() {
            Transform iconForm = this.gameObject.transform;
            _selectSprite = iconForm.Find("SelectSprite").gameObject;
            _inUse = iconForm.Find("InUse").gameObject;
            _lock = iconForm.Find("Lock").gameObject;
        }


        public override void Init(object obj) {
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            object defObj;
            if (_baseInfo.hotfixExtendedDict != null && _baseInfo.hotfixExtendedDict.TryGetValue("def", out defObj))
                _def = defObj as FaeriesDefinition;
        }

        public override void OnDestory() {

        }

        public override void OnDisable() {
            HotfixUserManager.OnFaeriesUpdate -= OnFaeriesUpdate;
            // The pooled icon is returned on disable and the reference cleared, so the next
            // RefreshUI takes a fresh one instead of drawing into a component already handed back.
            if (_icon != null) {
                GameObjectPoolManager.ManualDropToCache(_icon);
                _icon = null;
            }
        }

        public override void OnEnable() {
            HotfixUserManager.OnFaeriesUpdate += OnFaeriesUpdate;
        }

        private void OnFaeriesUpdate(uint id) {
            if (_def == null) return;
            inUse = _def.id == HotfixUserManager.faeriesId;
        }

        public override void OnItemSelected(bool flag) {
            isSelect = flag;
        }

        //播放起始动画
        public override void PlayStartTween(float delay, float time) {

        }

        //界面刷新
        public override void RefreshUI() {
            if (_def == null) return;
            gameObject.name = _def.id.ToString();
            isSelect = _def.id == HeadImgChangePanel.selectId;
            inUse = _def.id == HotfixUserManager.faeriesId;
            bool canUse = IsCanUsed();
            _lock.SetActive(!canUse);
            // A CommonIcon is attached to the "Icon" child through GameObjectPoolManager.iconCache
            // only when the row holds none.
            if (_icon == null)
                _icon = GameObjectPoolManager.iconCache.AddComponent(gameObject.transform.Find("Icon").gameObject);
            _icon.Init(ItemKind.Header, _def.id);
        }

        private bool IsCanUsed() {
            // The lock overlay stays on until FaeriesManager.HasFaeriesIllustrated reports this
            // faerie id.
            return FaeriesManager.HasFaeriesIllustrated(def.id);
        }

        public override void Start() {
        }
    }

    /// <summary>
    /// 游戏帮助->说明->快捷管家
    /// </summary>
    public class HelpExplainQuickButler : IGameHotFixItemInterface {
        /// <summary>
        /// Row prefab, set from outside; GetItem instantiates it under the grid when the pool runs
        /// short.
        /// </summary>
        public GameObject HelpExplainQuickButlerItem;
        private UIScrollView _sv;
        private UIGrid _grid;
        /// <summary>
        /// Grayed when the client-side limit for HotProjectDefined.fastExecutionTimes is reached;
        /// clicking it sends the combined request.
        /// </summary>
        private UIWidget _oneButton;
        /// <summary>
        /// Row pool, indexed by position in the typeDict iteration and reused across Init calls.
        /// </summary>
        private List<HelpExplainQuickButlerItem> _itemList = new List<HelpExplainQuickButlerItem>();

        public override void Awake() {
            _oneButton = transform.Find("OneButton").GetComponent<UIWidget>();
            _sv = transform.Find("Scrollview").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
        }

        /// <summary>
        /// Rebuilds the whole list. It runs again after each QuickButlerManager.OnQuickButler
        /// event.
        /// </summary>
        public void Init() {
            //拉排行数据
            if (!RankManager.HasRankListData(RankType.COMPENSATION_BATTLE_POWER))
            {
                // Removing before adding keeps a single subscription when Init runs several times
                // before the reply arrives.
                RankManager.OnRankListBack -= OnRankListBack;
                RankManager.OnRankListBack += OnRankListBack;
                RankManager.RequestRankList(RankType.COMPENSATION_BATTLE_POWER, true);
            }
            else if (!RankManager.HasRankListData(RankType.POWER))
            {
                // POWER is requested here only when the compensation list is already present;
                // otherwise OnRankListBack requests it after the first reply, so the two requests
                // go out one after the other.
                RankManager.RequestRankList(RankType.POWER, true);
            }
            if (AwardManager.IsToLimitClient(HotProjectDefined.fastExecutionTimes)) {
                _oneButton.SetGray(true);
            } else {
                _oneButton.SetGray(false);
            }           

            // Costs are cleared before the rows run IsCanOne again in their Init calls below.
            QuickButlerManager.ClearCost();

            int index = 0;
            // Row i gets the i-th typeDict key as its type and that entry's value as its funcId.
            foreach (var item in QuickButlerManager.typeDict) {
                GetItem(index).Init(item.Key, item.Value);
                index++;
            }
            // The grid is repositioned and the scroll view reset only after every row has been
            // filled.
            _grid.Reposition();
            _sv.ResetPosition();
        }

        /// <summary>
        /// Unsubscribes on the first reply, whatever RankType it carries, then asks for POWER if
        /// that list is still missing.
        /// </summary>
        private void OnRankListBack(RankType obj)
        {
            RankManager.OnRankListBack -= OnRankListBack;
            if (!RankManager.HasRankListData(RankType.POWER))
            {
                RankManager.RequestRankList(RankType.POWER, true);
            }
        }

        /// <summary>
        /// Returns the pooled row at index and reactivates it, or instantiates the prefab under the
        /// grid. A new HotfixItem with no panel yet is bound by the class name of
        /// HelpExplainQuickButlerItem, and its OnSelectChange is wired here so new rows report
        /// toggles at once.
        /// </summary>
        private HelpExplainQuickButlerItem GetItem(int index) {
            if (index < _itemList.Count) {
                var item = _itemList[index];
                item.gameObject.SetActive(true);
                return item;
            }

            var hotfixItem = NGUITools.AddChild(_grid.gameObject, HelpExplainQuickButlerItem).GetComponent<HotfixItem>();
            if (hotfixItem.panel == null) {
                hotfixItem.InitWithHotfixName(typeof(HelpExplainQuickButlerItem).Name);
            }

            var panel = hotfixItem.panel as HelpExplainQuickButlerItem;
            _itemList.Add(panel);
            panel.OnSelectChange += OnSelectChange;
            return panel;
        }

        public override void OnDestory() {
        }

        /// <summary>
        /// Releases the rank, button, row and manager hooks; OnEnable adds them back.
        /// </summary>
        public override void OnDisable() {
            RankManager.OnRankListBack -= OnRankListBack;
            UIEventListener.Get(_oneButton.gameObject).onClick -= OnOneClick;
            for (int i = 0; i < _itemList.Count; i++) {
                _itemList[i].OnSelectChange -= OnSelectChange;
            }

            QuickButlerManager.OnQuickButler -= OnQuickButler;
        }


        public override void OnEnable() {
            UIEventListener.Get(_oneButton.gameObject).onClick += OnOneClick;
            for (int i = 0; i < _itemList.Count; i++) {
                // Removing before adding leaves exactly one subscription per row, since rows
                // created in GetItem are already subscribed.
                _itemList[i].OnSelectChange -= OnSelectChange;
                _itemList[i].OnSelectChange += OnSelectChange;
            }
            QuickButlerManager.OnQuickButler += OnQuickButler;
        }

        private void OnQuickButler() {
            Init();
        }

        /// <summary>
        /// Toggling type 10 or 11 can change the stored value of the other, so every row is
        /// re-initialized and re-reads its toggle through QuickButlerManager.GetQuickButler.
        /// </summary>
        private void OnSelectChange() {
            QuickButlerManager.ClearCost();
            int index = 0;
            foreach (var item in QuickButlerManager.typeDict) {
                GetItem(index).Init(item.Key, item.Value);
                index++;
            }
        }

        private void OnOneClick(GameObject go) {
            if (AwardManager.IsToLimitClient(HotProjectDefined.fastExecutionTimes)) {
                UIManager.ShowFloatTips(LangDefined.GetText("今日已执行"));
                return;
            }
            QuickButlerManager.ClearCost();

            List<QuickButlerInfo> quickButlerList = new List<QuickButlerInfo>();
            Dictionary<int, QuickButlerDes> desDict = new Dictionary<int, QuickButlerDes>();
            // Forces type 11 off whenever type 10 is off, the same dependency that
            // HelpExplainQuickButlerItem.OnSelectClick keeps.
            if (!QuickButlerManager.GetQuickButler(10)) {
                HotfixPlayerPrefsUtil.SetQuickButler(11, false);
            }
            foreach (var item in QuickButlerManager.typeDict) {
                int type = item.Key;
                // Only types that are both switched on and open are considered.
                if (QuickButlerManager.GetQuickButler(type) && QuickButlerManager.IsOpen(type)) {
                    var info = QuickButlerManager.GetSpObject(type);
                    var QuickButlerItem = FindItem(type);
                    // An entry with a non-null sp joins the request with every sub entry that also
                    // has a non-null sp, and its description is str1 with an empty second text.
                    // Otherwise nothing is sent for that type, but it still gets a description of
                    // str1 and str3 when the row's str3 is not empty.
                    if (info != null && info.sp != null) {
                        quickButlerList.Add(info);
                        if (QuickButlerItem != null)
                            desDict[type] = new QuickButlerDes(QuickButlerItem.str1, string.Empty);
                        if (info.subList.Count > 0) {
                            for (int i = 0; i < info.subList.Count; i++) {
                                var subInfo = info.subList[i];
                                if (subInfo != null && subInfo.sp != null)
                                    quickButlerList.Add(subInfo);
                            }
                        }
                        continue;
                    } else if (QuickButlerItem != null && !string.IsNullOrEmpty(QuickButlerItem.str3))
                        desDict[type] = new QuickButlerDes(QuickButlerItem.str1, QuickButlerItem.str3);
                }
            }
            // When no type qualified, no request is sent, so an all-off list sends nothing.
            if (quickButlerList.Count > 0) {
                QuickButlerManager.ReqQuickButler(quickButlerList, desDict);
            }
        }

        /// <summary>
        /// Linear scan by type that returns null when no row matches. A disabled row reports type 0
        /// after its OnDisable.
        /// </summary>
        private HelpExplainQuickButlerItem FindItem(int type) {
            for (int i = 0; i < _itemList.Count; i++) {
                if (_itemList[i].type == type)
                    return _itemList[i];
            }
            return null;
        }

        public override void Start() {
        }
    }

    /// <summary>
    /// 游戏帮助->说明->快捷管家
    /// </summary>
    public class HelpExplainQuickButlerItem : IGameHotFixItemInterface {
        /// <summary>
        /// Raised after this row's stored toggle changes; the list subscribes to re-initialize
        /// every row.
        /// </summary>
        public Action OnSelectChange;
        private UILabel _nameLabel;
        private UILabel _desLabel;
        private Mount.ToggleButton _selectButton;
        private GameObject _lock;
        /// <summary>
        /// Result of QuickButlerManager.IsCanOne. When false, the toggle is grayed and the
        /// description wrapped in a color tag.
        /// </summary>
        private bool _flag;
        private UIWidget _widget;
        private UIWidget _widget1;

        private int _type;
        private uint _funcId;
        public int type { get { return _type; } }
        /// <summary>
        /// str3 and str1 are filled by IsCanOne's out arguments on each Init. The list's OnOneClick
        /// reads them when it builds descriptions.
        /// </summary>
        public string str3;
        public string str1;
        public override void Awake() {
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _selectButton = transform.Find("SelectButton").GetComponent<Mount.ToggleButton>();
            _widget = _selectButton.transform.Find("Bg").GetComponent<UIWidget>();
            _widget1 = _selectButton.transform.Find("SelectSprite").GetComponent<UIWidget>();
            _lock = transform.Find("Lock").gameObject;
        }

        /// <summary>
        /// Branches on IsOpen(_type, false). When closed, the lock shows, the toggle hides and the
        /// lock text is colored. When open, the toggle shows the stored choice and is grayed when
        /// IsCanOne fails.
        /// </summary>
        public void Init(int type, uint funcId) {
            _type = type;
            _funcId = funcId;
            bool unvisible = false;
            string lockDes;
            if (!QuickButlerManager.IsOpen(_type, false)) {
                _lock.SetActive(true);
                _selectButton.gameObject.SetActive(false);
                _flag = QuickButlerManager.IsCanOne(_type, out str1, out lockDes, out str3, true, false, false);
                _desLabel.text = string.Format("[C][D61818]{0}[-][/C]", lockDes);
                _nameLabel.text = str1;
            } else {
                _lock.SetActive(false);
                _selectButton.gameObject.SetActive(true);
                string des;
                // unvisible stays false, so both branches pass false as the last IsCanOne
                // argument.
                _flag = QuickButlerManager.IsCanOne(_type, out str1, out des, out str3, true, false, unvisible);
                _selectButton.selected = QuickButlerManager.GetQuickButler(_type);
                _nameLabel.text = str1;
                _widget.SetGray(!_flag);
                _widget1.SetGray(!_flag);
                if (!_flag) {
                    _desLabel.text = string.Format("[C][D61818]{0}[-][/C]", des);
                } else
                    _desLabel.text = des;
            }



        }

        public override void OnDestory() {
        }

        public override void OnDisable() {
            UIEventListener.Get(gameObject).onClick -= OnSelectClick;
            // Clearing the type means a pooled row reports 0 until its next Init.
            _type = 0;
        }

        public override void OnEnable() {
            UIEventListener.Get(gameObject).onClick += OnSelectClick;
        }

        /// <summary>
        /// A click anywhere on the row flips its stored choice, but only when IsOpen(_type, true)
        /// allows it.
        /// </summary>
        private void OnSelectClick(GameObject go) {
            if (QuickButlerManager.IsOpen(_type, true)) {
                bool isOpen = QuickButlerManager.GetQuickButler(_type);   
                // Turning type 10 off also turns 11 off, and turning 11 on also turns 10 on, so
                // this path never leaves 11 on while 10 is off.
                if (_type == 10) 
                {
                    if (isOpen) HotfixPlayerPrefsUtil.SetQuickButler(11, false);
                }
                else if(_type == 11)
                {
                    if (!isOpen) HotfixPlayerPrefsUtil.SetQuickButler(10, true);
                }
                // This row's toggle is set directly. The other row's toggle changes only when
                // OnSelectChange re-initializes the list.
                _selectButton.selected = !isOpen;
                HotfixPlayerPrefsUtil.SetQuickButler(_type, !isOpen);
                if (OnSelectChange != null) {
                    OnSelectChange();
                }
            }            
        }

        public override void Start() {
        }
    }

    /// <summary>
    /// 游戏帮助->说明->功能开启
    /// </summary>
    public class HelpExplainOpening : IGameHotFixItemInterface {
        public GameObject HelpExplainOpeningItem;
        private UIScrollView _sv;
        private UIGrid _grid;
        private UILabel _noLabel;
        /// <summary>
        /// Fixed, ordered function ids. Rows follow this order, limited to ids that
        /// FuncOpenTipsDefined defines and that each row's Init accepts.
        /// </summary>
        private List<uint> _funcId = new List<uint>();
        private List<HelpExplainOpeningItem> _itemList = new List<HelpExplainOpeningItem>();

        public override void Awake() {
            _sv = transform.Find("Scrollview").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            _noLabel = transform.Find("NoLabel").GetComponent<UILabel>();
            // Clearing first keeps the list at exactly these 16 ids if Awake runs again.
            _funcId.Clear();
            _funcId.Add(23);
            _funcId.Add(25);
            _funcId.Add(98);
            _funcId.Add(79);
            _funcId.Add(38);
            _funcId.Add(95);
            _funcId.Add(153);
            _funcId.Add(83);
            _funcId.Add(174);
            _funcId.Add(40);
            _funcId.Add(160);
            _funcId.Add(161);
            _funcId.Add(154);
            _funcId.Add(155);
            _funcId.Add(201);
            _funcId.Add(202);
        }

        public void Init() {
            int index = 0;
            for (int i = 0; i < _funcId.Count; i++) {
                FuncOpenTipsDefinition definition = FuncOpenTipsDefined.GetInstance().GetDefinition(_funcId[i]);
                if (definition != null) {
                    // index advances only when a row's Init returns true, so a rejected row is
                    // reused for the next definition. Example: if 23 is rejected and 25 accepted,
                    // 25 lands in row 0 and index becomes 1.
                    if (GetItem(index).Init(definition)) {
                        index++;
                    }
                }
            }

            // Hides leftover rows from an earlier, longer build.
            for (int i = index; i < _itemList.Count; i++) {
                _itemList[i].gameObject.SetActive(false);
            }

            // The empty-state label shows only when no row accepted a definition.
            _noLabel.gameObject.SetActive(index == 0);
            _grid.Reposition();
            _sv.ResetPosition();
        }

        /// <summary>
        /// Same pooling as the quick-butler list, but with no event wiring for new rows.
        /// </summary>
        private HelpExplainOpeningItem GetItem(int index) {
            if (index < _itemList.Count) {
                var item = _itemList[index];
                item.gameObject.SetActive(true);
                return item;
            }

            var hotfixItem = NGUITools.AddChild(_grid.gameObject, HelpExplainOpeningItem).GetComponent<HotfixItem>();
            if (hotfixItem.panel == null) {
                hotfixItem.InitWithHotfixName(typeof(HelpExplainOpeningItem).Name);
            }
            var panel = hotfixItem.panel as HelpExplainOpeningItem;
            _itemList.Add(panel);
            return panel;
        }

        public override void OnDestory() {
        }

        public override void OnDisable() {
        }

        public override void OnEnable() {
        }

        public override void Start() {
        }
    }
}
