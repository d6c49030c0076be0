/*
 * Runs a hotfix activity panel in which the player spends a cost item to reveal numbered cards on
 * a square board, earning line awards for rows, columns and diagonals plus a final award. Awake
 * looks up every child widget once. Init pulls the handler's info and rebuilds the cards, line
 * awards, final award, cost labels and countdown through RefreshUI. OnEnable and OnDisable add and
 * remove the same button, handler and timer subscriptions. When the handler reports a card, the
 * panel either marks it at once (skip mode) or plays an egg-smashing sequence made of chained Tick
 * timeouts. Those steps share _lastCard, _isRepeat and _animator between them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Dalnoro.Hotfix;
using Dalnoro.Defined;
using Dalnoro.App.Activity;
using Dalnoro.Mount;
using Qingame.Utils;
using Dalnoro.App.Loader;
using Dalnoro.App.Prefs;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Module;
using Dalnoro.App.Misc;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.App.User;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    /// <summary>
    /// Host-driven panel: the interface's lifecycle overrides (Awake, Init, OnEnable, OnDisable)
    /// are the only entry points, and several of them are left empty.
    /// </summary>
    public class ActivityGoldenEggsPanel : IGameHotFixActivityPanelInterface
    {
        /// <summary>
        /// Prefab templates taken from the PrefabMount in Awake and cloned by NGUITools.AddChild
        /// for board cards and line awards.
        /// </summary>
        public GameObject ActivityGoldenEggsItem;
        public GameObject ActivityGoldenEggsAward;
        /// <summary>
        /// One entry per child of GoldenEgg/Edd, in child order; _eggIndex picks which one is shown
        /// and animated.
        /// </summary>
        List<SkeletonAnimation> _animations = new List<SkeletonAnimation>();
        UILabel _timeLabel;
        GameObject _activityBar;
        GameObject _refreshButton;
        CommonIcon _costIcon;
        UILabel _costLabel;
        ToggleButton _stateButton;
        GameObject _findCost;
        ToggleButton _findButton;
        CommonIcon _findCostIcon;
        UILabel _findCostLabel;
        UIGrid _cardGrid;
        UIGrid _vGrid;
        UIGrid _hGrid;
        GameObject _icon;
        UIPanel _panel;
        UIPanel _panelCard;
        UILabel _cardNumLabel;
        TweenPosition _tween;
        TweenScale _tweenScale;
        /// <summary>
        /// Rest local position of the flying card, captured in Awake before any tween moves it;
        /// every fly tween starts here.
        /// </summary>
        Vector3 _tweenPos;
        GameObject _mask;
        /// <summary>
        /// Time.time before which OnMaskClick refuses to close the overlay; set to now + 3 seconds
        /// when a smash starts.
        /// </summary>
        float _maskTime;
        GameObject _goldenEgg;
        GameObject _helpButton;
        SkeletonAnimation _animator;
        SkeletonAnimation _animator2;
        GameObject _get;
        CommonIcon _getIcon;
        UITexture _eggTex;
        /// <summary>
        /// Card count on the board; RefreshAward assumes it is a square number, e.g. 9 for a 3x3
        /// board.
        /// </summary>
        int _maxCard;
        uint _costId;
        uint _costDiamond;
        uint _refreshDiamond;
        ActivityGoldenEggsDefinition _comfortDef;
        List<ActivityGoldenEggsDefinition> _cardList;
        ActivityGoldenEggsAward _award;
        /// <summary>
        /// Pooled award widgets for the vertical and horizontal grids; they are reused by position
        /// on every refresh and never removed.
        /// </summary>
        List<ActivityGoldenEggsAward> _vAwardList = new List<ActivityGoldenEggsAward>();
        List<ActivityGoldenEggsAward> _hAwardList = new List<ActivityGoldenEggsAward>();
        List<ActivityGoldenEggsItem> _itemList = new List<ActivityGoldenEggsItem>();

        ActivityBarItem _barItem;
        PrefabMount _prefabMount;
        TabBar _eggBar;
        AwardExchangeInfo _buyInfo;
        ActivityGoldenEggsInfo _goldenEggsInfo;
        /// <summary>
        /// Card number and repeat flag from the latest card event, read later by the timeout steps
        /// and by OnMaskClick.
        /// </summary>
        int _lastCard;
        bool _isRepeat;
        /// <summary>
        /// Static, so the chosen egg is shared by every instance and survives closing the panel;
        /// Init writes it back into _eggBar.
        /// </summary>
        static int _eggIndex;

        public override void ActivityListInfoToReset()
        {
        }
        
        public override void Awake()
        {
            // Every lookup below assumes the named child exists; a missing path throws on the
            // chained GetComponent call.
            _prefabMount = transform.GetComponent<PrefabMount>();
            ActivityGoldenEggsItem = _prefabMount.GetGameObject("ActivityGoldenEggsItem");
            ActivityGoldenEggsAward = _prefabMount.GetGameObject("ActivityGoldenEggsAward");
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _activityBar = transform.Find("ActivityBar").gameObject;
            _refreshButton = transform.Find("RefreshButton").gameObject;
            _costIcon = AssetManager.AddUIComponent<CommonIcon>(transform.Find("Cost/Icon").gameObject);
            _costIcon.isShowBorder = false;
            _costIcon.SetSize(50, 50, false);
            _costLabel = transform.Find("Cost/NumLabel").GetComponent<UILabel>();
            _stateButton = transform.Find("StateButton").GetComponent<ToggleButton>();
            _findButton = transform.Find("FindButton").GetComponent<ToggleButton>();
            _findCost = transform.Find("FindCost").gameObject;
            _findCostIcon = AssetManager.AddUIComponent<CommonIcon>(transform.Find("FindCost/Icon").gameObject);
            _findCostIcon.isShowBorder = false;
            _findCostIcon.SetSize(50, 50, false);
            _findCostLabel = transform.Find("FindCost/NumLabel").GetComponent<UILabel>();
            _cardGrid = transform.Find("CardGrid").GetComponent<UIGrid>();
            _vGrid = transform.Find("VGrid").GetComponent<UIGrid>();
            // Both grids order their award children with onCustomSort, so placement follows each
            // award's sort value rather than creation order.
            _vGrid.onCustomSort += onCustomSort;
            _vGrid.sorting = UIGrid.Sorting.Custom;
            _hGrid = transform.Find("HGrid").GetComponent<UIGrid>();
            _hGrid.onCustomSort += onCustomSort;
            _hGrid.sorting = UIGrid.Sorting.Custom;
            _icon = transform.Find("Icon/ActivityGoldenEggsAward").gameObject;
            _panel = transform.Find("Panel").GetComponent<UIPanel>();
            _get = _panel.transform.Find("GetIcon").gameObject;
            _getIcon = AssetManager.AddUIComponent<CommonIcon>(_get.transform.Find("Icon"));

            _goldenEgg = transform.Find("GoldenEgg").gameObject;
            _goldenEgg.gameObject.SetActive(false);
            _panelCard = _panel.transform.Find("Panel").GetComponent<UIPanel>();
            // Raises the card sub-panel's draw order so the flying card renders above the mask and
            // the egg.
            _panelCard.addOrder = 2;
            _tween = _panelCard.transform.Find("Card").GetComponent<TweenPosition>();
            _tween.enabled = false;
            // Stored before the tween is ever enabled, so it is the untouched layout position.
            _tweenPos = _tween.transform.localPosition;
            _tweenScale = _panelCard.transform.Find("Card").GetComponent<TweenScale>();
            _tweenScale.enabled = false;
            _mask = _panel.transform.Find("Mask").gameObject;
            _mask.gameObject.SetActive(false);
            _eggTex = _mask.transform.Find("BgTexture").GetComponent<UITexture>();
            _cardNumLabel = _panelCard.transform.Find("Card/NumLabel").GetComponent<UILabel>();
            _panelCard.gameObject.SetActive(false);
            _helpButton = transform.Find("HelpButton").gameObject;
            // Each child under Edd adds one entry; a child without a SkeletonAnimation adds null.
            var _eggRoot = _goldenEgg.transform.Find("Edd");
            for (int i = 0; i < _eggRoot.childCount; i++)
            {
                _animations.Add(_eggRoot.GetChild(i).GetComponent<SkeletonAnimation>());
            }
            _animator2 = _goldenEgg.transform.Find("hammer").GetComponent<SkeletonAnimation>();
            // TabBar is attached at runtime and initialised with index 0; Init then overrides the
            // selection from the static _eggIndex.
            _eggBar = transform.Find("EggBar").AddComponent<TabBar>();
            _eggBar.Initialize("Item", 0);
        }

        /// <summary>
        /// Ascending comparator on the award's sort field, e.g. sorts 2 and 5 return -1. It assumes
        /// every child carries a HotfixItem whose panel is an ActivityGoldenEggsAward.
        /// </summary>
        int onCustomSort(Transform x, Transform y)
        {
            var ax = (x.GetComponent<HotfixItem>().panel as ActivityGoldenEggsAward);
            var ay = (y.GetComponent<HotfixItem>().panel as ActivityGoldenEggsAward);
            if (ax.sort > ay.sort)
            {
                return 1;
            }
            else if (ax.sort < ay.sort)
            {
                return -1;
            }
            return 0;
        }

        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        /// <summary>
        /// GetInfo must run before RefreshUI, because every refresh step reads _goldenEggsInfo. The
        /// hides before it clear any overlay left over from a smash that was interrupted by closing
        /// the panel.
        /// </summary>
        public override void Init(ActivityInfo info)
        {
            _eggBar.SelectIndex = _eggIndex;
            _get.gameObject.SetActive(false);
            _goldenEgg.gameObject.SetActive(false);
            _mask.SetActive(false);
            _panelCard.gameObject.SetActive(false);
            // Skip-animation mode is restored from prefs under the same key that OnStateClick
            // writes.
            _stateButton.selected = PrefsManager.GetBool("App.ActivityGoldenEggs", false);
            _goldenEggsInfo = HotfixActivityManager.activityGoldenEggsHandler.GetInfo(activityInfo);
            AssetManager.PreviewLoad("Preview/Activity", _goldenEggsInfo.texId, OnSubBgImgIdComplete, null, LangManager.systemLang);
            RefreshUI();
            ResInit();
        }

        /// <summary>
        /// The resource toolbar is shown only when the activity defines title item ids; otherwise
        /// the bar object is hidden.
        /// </summary>
        void ResInit()
        {
            var _this = _activityBar.transform;
            if (_this != null)
            {
                if (activityInfo != null && activityInfo.definition.titleItemId != null && activityInfo.definition.titleItemId.Length != 0)
                {
                    _this.gameObject.SetActive(true);
                    _this.transform.localPosition = new Vector3(500f, 316f);
                    List<ResourcesBarItemInfo> arr = ComponentUtil.CreateResourceBar(activityInfo.definition.titleItemId);
                    ResourcesToolBarInfo resourcesInfo = new ResourcesToolBarInfo();
                    resourcesInfo.parent = _this.gameObject;
                    resourcesInfo.infoList = arr;

                    var relationIds = activityInfo.definition.relationIds;
                    if (relationIds != null)
                    {
                        // Resources and related activities are paired by position up to the
                        // shorter list, e.g. 3 resources and 2 relation ids give add-buttons only
                        // to the first two.
                        int count = Math.Min(arr.Count, relationIds.Length);
                        for (int i = 0; i < count; i++)
                        {
                            var def = relationIds[i];
                            ActivityInfo acinfo = ActivityManager.GetActivityInfo(def);
                            if (acinfo != null && acinfo.definition.type == "shop" && acinfo.definition.childList != null && acinfo.definition.childList.Count > 0)
                            {
                                // acinfo is declared inside the loop, so each closure opens its
                                // own shop activity rather than the last one found.
                                arr[i].addButtonBack = (id) =>
                                {
                                    UIManager.ShowModule(HotfixUIModuleName.ActivityShopResourcesExchangePanel, acinfo);
                                };
                            }
                        }
                    }
                    // The widget key is built from the panel's object name, keeping one toolbar
                    // per panel.
                    UIManager.ShowWidget("ResourcesToolBar", panel.gameObject.name + "ResourcesToolBar", resourcesInfo);
                }
                else
                {
                    _this.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Sizes the UITexture to the loaded texture's native pixels, so the background is shown
        /// unscaled.
        /// </summary>
        private void OnSubBgImgIdComplete(Texture2D obj)
        {
            _eggTex.mainTexture = obj;
            _eggTex.width = obj.width;
            _eggTex.height = obj.height;
        }

        /// <summary>
        /// Order matters: RefreshStare reads _costId and _refreshDiamond, which RefreshItem sets
        /// through RefreshData.
        /// </summary>
        void RefreshUI()
        {
            RefreshTime();
            RefreshItem();
            RefreshStare();
        }

        /// <summary>
        /// Chooses one of three button states: round finished hides the find cost; finalSubId 0
        /// means no board yet and asks the server to create one while the activity is open;
        /// otherwise the find cost is shown.
        /// </summary>
        void RefreshStare()
        {
            if (_goldenEggsInfo.isGetOver)
            {
                _findCost.SetActive(false);
                _findButton.selected = false;
            }
            else if (_goldenEggsInfo.finalSubId == 0)
            {
                if (ActivityManager.GetActivityOpenState(activityInfo) == ActivityOpenState.Activity)
                {
                    ActivityManager.ReqJoinActivity(activityInfo.id, 0, (int)MSG.ActivityGoldenEggs.Req.StateReqType.Creator, null, false, null);
                }
            }
            else
            {
                _findCost.SetActive(true);
                _findButton.selected = true;
            }
            _costIcon.Init(AwardItemType.ITEM, ItemFixedCode.DIAMOND, 0, 0, true, 0);
            _costIcon.isShowBorder = false;
            _findCostIcon.Init(AwardItemType.ITEM, _costId, 0, 0, true, 0);
            _findCostIcon.isShowBorder = false;
            _costLabel.text = _refreshDiamond.ToString();
            // Each find costs exactly one cost item, so the label is fixed rather than read from
            // the info.
            _findCostLabel.text = "1";
        }

        void OnCallBack(ActivityBarItem obj)
        {
            if (_costId != 0)
                UIManager.ShowModule("GetWayPanel", new object[] { _costId, true, false });
        }

        /// <summary>
        /// Sends a buy request only while the activity is open and for a positive count; a closed
        /// activity shows a tip instead.
        /// </summary>
        void OnBuyCallBack(int num, AwardExchangeInfo arg2, object arg3)
        {
            if (ActivityManager.GetActivityOpenState(activityInfo) == ActivityOpenState.Activity)
            {
                if (num > 0)
                    ActivityManager.ReqJoinActivity(activityInfo.id, 0, (int)MSG.ActivityGoldenEggs.Req.StateReqType.Buy, num, true, null);
            }
            else
                UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"), 1.0f);
        }

        void RefreshItem()
        {
            RefreshData();
            RefreshCard();
            RefreshAward();
            RefreshFinal();
        }

        /// <summary>
        /// Copies the handler's board settings into fields used by the other refresh steps and the
        /// click handlers.
        /// </summary>
        void RefreshData()
        {
            _cardList = _goldenEggsInfo.defList;
            _maxCard = _goldenEggsInfo.maxCard;
            _costId = _goldenEggsInfo.costId;
            _costDiamond = _goldenEggsInfo.costDiamond;
            _refreshDiamond = _goldenEggsInfo.refreshDiamond;
            _comfortDef = _goldenEggsInfo.comfortDef;
            // The get icon is filled from the first award of the comfort definition only, and is
            // left hidden afterwards until a repeat card shows it.
            _get.SetActive(true);
            if (_comfortDef != null)
            {
                if (_comfortDef.getList.list.Count > 0)
                {
                    var award = _comfortDef.getList.list[0];
                    UIUtil.UpdateIcon(_getIcon, award.id, award.type, award.count);
                    _getIcon.isShowBorder = false;
                }
            }
            _get.SetActive(false);
        }

        /// <summary>
        /// Attaches the HotfixItem to _icon only once, on the first refresh that has a final
        /// definition; later refreshes re-init the same award at size 95 with index 0.
        /// </summary>
        void RefreshFinal()
        {
            if (_goldenEggsInfo.finalDef != null)
            {
                if (_award == null)
                {
                    var _gameobject = _icon.AddComponent<HotfixItem>();
                    _gameobject.hotfixName = "ActivityGoldenEggsAward";
                    if (_gameobject.panel == null)
                    {
                        _gameobject.InitAwake();
                    }
                    _award = _gameobject.panel as ActivityGoldenEggsAward;
                }
                _award.SetSize(95);
                _award.Init(_goldenEggsInfo, _goldenEggsInfo.finalDef, 0);
            }
        }

        void RefreshAward()
        {
            // Side length of the square board, e.g. a _maxCard of 16 gives 4.
            int line = (int)Math.Round(Math.Sqrt(_maxCard));
            int heng = 0;
            int shu = 0;

            for (int j = 0; j < _cardList.Count; j++)
            {
                var def = _cardList[j];
                var list = def.getCardList;
                var gridIndex = 0;
                // Definitions with fewer than two cards, or a step matching no branch, leave grid
                // null and get no widget.
                if (list.Count >= 2)
                {
                    UIGrid grid = null;
                    List<ActivityGoldenEggsAward> awardList = null;
                    int aindex = 0;
                    var f = list[0];
                    var addIndex = list[1] - f;
                    if (addIndex == 1) /// 竖
                    {
                        // Straight lines pass their first card as the index; the diagonal branches
                        // pass _maxCard instead.
                        aindex = f;
                        grid = _vGrid;
                        awardList = _vAwardList;
                        gridIndex = shu;
                        shu++;
                    }
                    else if (addIndex == line) /// 横
                    {
                        aindex = f;
                        grid = _hGrid;
                        awardList = _hAwardList;
                        gridIndex = heng;
                        heng++;
                    }
                    else if (addIndex == (line - 1)) /// 左斜向上
                    {
                        aindex = _maxCard;
                        grid = _vGrid;
                        awardList = _vAwardList;
                        gridIndex = shu;
                        shu++;
                    }
                    else if (addIndex == (line + 1)) /// 右斜向上
                    {
                        aindex = _maxCard;
                        grid = _hGrid;
                        awardList = _hAwardList;
                        gridIndex = heng;
                        heng++;
                    }

                    if (grid != null)
                    {
                        ActivityGoldenEggsAward award = null;
                        // The k-th definition routed to a grid reuses that grid's k-th pooled
                        // award and creates one only when the pool is too short.
                        if (gridIndex >= awardList.Count)
                        {
                            var _go = NGUITools.AddChild(grid.gameObject, ActivityGoldenEggsAward);
                            var gaart = _go.GetComponent<HotfixItem>();
                            gaart.hotfixName = "ActivityGoldenEggsAward";
                            if (gaart.panel == null)
                            {
                                gaart.InitAwake();
                            }
                            award = gaart.panel as ActivityGoldenEggsAward;
                            awardList.Add(award);
                        }
                        else
                        {
                            award = awardList[gridIndex];
                        }
                        award.Init(_goldenEggsInfo, def, aindex);
                    }
                }
            }
            _vGrid.Reposition();
            _hGrid.Reposition();
        }

        /// <summary>
        /// Builds cards 1.._maxCard, marking those already revealed. Example: cardList [2,5] on 9
        /// cards inits cards 2 and 5 as got and the other seven as not.
        /// </summary>
        void RefreshCard()
        {
            List<int> cardList = new List<int>();
            // Works on a copy so the removals below do not change the handler's list.
            cardList.AddRange(_goldenEggsInfo.cardList);

            for (int i = 0; i < _maxCard; i++)
            {
                int cardId = i + 1;
                ActivityGoldenEggsItem item = null;
                if (i >= _itemList.Count)
                {
                    /// item不存在则创建
                    var _go = NGUITools.AddChild(_cardGrid.gameObject, ActivityGoldenEggsItem);
                    var gait = _go.GetComponent<HotfixItem>();
                    gait.hotfixName = "ActivityGoldenEggsItem";
                    if (gait.panel == null)
                    {
                        gait.InitAwake();
                    }
                    item = gait.panel as ActivityGoldenEggsItem;
                    _itemList.Add(item);
                }
                else
                {
                    item = _itemList[i];
                }
                // Each match is removed from the copy, so one list entry marks only one card.
                var gettedIndex = cardList.IndexOf(cardId);
                if (gettedIndex != -1)/// 已获取,则标记灰色并移除列表
                {
                    cardList.RemoveAt(gettedIndex);
                    item.Init(_goldenEggsInfo, cardId, true);
                }
                else/// 未获取则标记颜色
                {
                    item.Init(_goldenEggsInfo, cardId, false);
                }
            }
            _cardGrid.Reposition();
        }

        /// <summary>
        /// Removing before adding keeps repeated Init calls from registering the one-second
        /// callback twice; the direct call fills the label without waiting a tick.
        /// </summary>
        void RefreshTime()
        {
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            SecondsInvoke();
            Tick.AddSecondsInvoke(SecondsInvoke);
        }

        void SecondsInvoke()
        {
            string timeDes = string.Empty;
            ActivityManager.GetActivityTimeDes(out timeDes, activityInfo);
            _timeLabel.text = timeDes;
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Mirrors OnEnable and also cancels all four smash-step timeouts and the pending
        /// background load, so none of them runs on a disabled panel.
        /// </summary>
        public override void OnDisable()
        {
            UIEventListener.Get(_findButton.gameObject).onClick -= OnFindClick;
            UIEventListener.Get(_refreshButton).onClick -= OnRefreshClick;
            UIEventListener.Get(_stateButton.gameObject).onClick -= OnStateClick;
            UIEventListener.Get(_helpButton).onClick -= OnHelpClick;
            UIEventListener.Get(_mask).onClick -= OnMaskClick;
            _eggBar.OnSelectChanged -= OnSelectChanged;
            HotfixActivityManager.activityGoldenEggsHandler.OnActivityGoldenEggsCard -= ActivityGoldenEggsCard;
            HotfixActivityManager.activityGoldenEggsHandler.OnActivityGoldenEggsReset -= ActivityGoldenEggsReset;
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            Tick.RemoveTimeoutInvoke(AddTimeoutInvoke0);
            Tick.RemoveTimeoutInvoke(AddTimeoutInvoke);
            Tick.RemoveTimeoutInvoke(AddTimeoutInvoke1);
            Tick.RemoveTimeoutInvoke(AddTimeoutInvoke2);

            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            AssetManager.PreviewCancelLoad(OnSubBgImgIdComplete);
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_findButton.gameObject).onClick += OnFindClick;
            UIEventListener.Get(_refreshButton).onClick += OnRefreshClick;
            UIEventListener.Get(_stateButton.gameObject).onClick += OnStateClick;
            UIEventListener.Get(_helpButton).onClick += OnHelpClick;
            UIEventListener.Get(_mask).onClick += OnMaskClick;
            _eggBar.OnSelectChanged += OnSelectChanged;
            HotfixActivityManager.activityGoldenEggsHandler.OnActivityGoldenEggsCard += ActivityGoldenEggsCard;
            HotfixActivityManager.activityGoldenEggsHandler.OnActivityGoldenEggsReset += ActivityGoldenEggsReset;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
        }

        /// <summary>
        /// Clamps the tab index to the last egg, e.g. tab 3 with three eggs stores 2. With no eggs
        /// it stores -1 and no egg is shown.
        /// </summary>
        private void OnSelectChanged(int obj)
        {
            _eggIndex = obj;
            if(_eggIndex >= _animations.Count)
            {
                _eggIndex = _animations.Count - 1;
            }
        }

        /// <summary>
        /// Before _maskTime it only shows a wait tip. After that, it closes the overlay and cancels
        /// the remaining steps.
        /// </summary>
        void OnMaskClick(GameObject go)
        {
            if (Time.time >= _maskTime)
            {
                _mask.gameObject.SetActive(false);
                _panelCard.gameObject.SetActive(false);
                _get.SetActive(false);
                Tick.RemoveTimeoutInvoke(AddTimeoutInvoke0);
                Tick.RemoveTimeoutInvoke(AddTimeoutInvoke);
                Tick.RemoveTimeoutInvoke(AddTimeoutInvoke1);
                Tick.RemoveTimeoutInvoke(AddTimeoutInvoke2);
                /// 修复一开始金蛋开了但未显示的问题
                if (_lastCard != 0 && !_isRepeat)
                {
                    var item = FindItem(_lastCard);
                    if (item != null)
                    {
                        item.RefreshGet();
                        for (int i = 0; i < _vAwardList.Count; i++)
                        {
                            _vAwardList[i].RefreshUI();
                        }
                        for (int i = 0; i < _hAwardList.Count; i++)
                        {
                            _hAwardList[i].RefreshUI();
                        }
                        if (_award != null)
                        {
                            _award.RefreshUI();
                        }
                    }
                }
            }
            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("寻宝中请稍后"), 1.0f);
            }
        }

        /// <summary>
        /// Reacts only once the round is finished, so the buttons switch to the restart state.
        /// </summary>
        void OnGetActivityAwardEvent(uint aid, uint did, string extraInfo)
        {
            if (_goldenEggsInfo.isGetOver)
            {
                RefreshUI();
            }
        }

        void OnHelpClick(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.ActivityGoldenEggsAwardPanel, activityInfo);
        }

        void ActivityGoldenEggsReset()
        {
            RefreshUI();
        }

        /// <summary>
        /// Expects an object[] of {int card, bool isRepeat}; any other payload is ignored. Pending
        /// steps from an earlier card are cancelled first so two sequences never interleave.
        /// </summary>
        void ActivityGoldenEggsCard(object obj)
        {
            if (obj is object[])
            {
                Tick.RemoveTimeoutInvoke(AddTimeoutInvoke0);
                Tick.RemoveTimeoutInvoke(AddTimeoutInvoke);
                Tick.RemoveTimeoutInvoke(AddTimeoutInvoke1);
                Tick.RemoveTimeoutInvoke(AddTimeoutInvoke2);
                var cardData = obj as object[];
                _lastCard = (int)cardData[0];
                _isRepeat = (bool)cardData[1];
                // Skip mode: a new card is marked at once through the final step; a repeat only
                // reshows the get icon and a tip.
                if (_stateButton.selected)
                {
                    _mask.SetActive(false);
                    if (!_isRepeat)
                    {
                        AddTimeoutInvoke2();
                    }
                    else
                    {
                        // Turned off and on again so the icon is reactivated even when it is
                        // already showing.
                        _get.SetActive(false);
                        _get.SetActive(true);
                        UIManager.ShowFloatTips(LangDefined.GetText("恭喜发现金蛋福袋！"), 1.0f);
                    }
                }
                else
                {
                    /// 砸金蛋
                    _mask.SetActive(true);
                    _panelCard.gameObject.SetActive(false);
                    // Timeline for a new card: hammer hidden at 0.6s, card panel at 1s, fly tween
                    // at 2s, final refresh at 2s plus the tween duration. The mask accepts clicks
                    // from 3s.
                    _maskTime = Time.time + 3.0f;
                    _goldenEgg.SetActive(true);
                    // Restored because AddTimeoutInvoke1 shrinks the egg to zero scale to hide it.
                    _goldenEgg.transform.localScale = Vector3.one;

                    // Only the selected egg stays active; if _eggIndex matches none, _animator
                    // keeps its value from an earlier smash.
                    for (int i = 0; i < _animations.Count; i++)
                    {
                        if(i == _eggIndex)
                        {
                            _animator = _animations[i];
                            _animator.gameObject.SetActive(true);
                        }
                        else
                        {
                            _animations[i].gameObject.SetActive(false);
                        }
                    }
                    if (_animator != null && _animator.state != null && _animator.skeleton != null)
                    {
                        // The egg is reset to idle, its track cleared, and "play" queued to start
                        // after a 0.3-second delay.
                        _animator.state.SetAnimation(0, "idle", false);
                        _animator.state.ClearTrack(0);
                        _animator.state.AddAnimation(0, "play", false, 0.3f);
                    }

                    if (_animator2 != null && _animator2.state != null && _animator2.skeleton != null)
                    {
                        _animator2.gameObject.SetActive(true);
                        _animator2.state.SetAnimation(0, "idle", false);
                    }

                    _cardNumLabel.text = _lastCard.ToString();
                    // The scale tween is rewound and stopped so the card starts at full size.
                    _tweenScale.ResetToBeginning();
                    _tweenScale.enabled = false;
                    _tweenScale.transform.localScale = Vector3.one;
                    // A new card waits 1 second at its rest position before the card panel
                    // appears; a repeat hides the card and moves on after 0.1 seconds.
                    if (!_isRepeat)
                    {
                        _tween.gameObject.SetActive(true);
                        _tween.ResetToBeginning();
                        _tween.transform.localPosition = _tweenPos;
                        _tween.enabled = false;
                        Tick.AddTimeoutInvoke(AddTimeoutInvoke, 1.0f);
                    }
                    else
                    {
                        _tween.gameObject.SetActive(false);
                        Tick.AddTimeoutInvoke(AddTimeoutInvoke, 0.1f);
                    }
                    Tick.AddTimeoutInvoke(AddTimeoutInvoke0, 0.6f);
                }
            }
        }

        /// <summary>
        /// First step: hides the hammer 0.6 seconds into the smash.
        /// </summary>
        void AddTimeoutInvoke0()
        {
            if (_animator2 != null)
            {
                _animator2.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Second step: shows the card panel and schedules the third step one second later.
        /// </summary>
        void AddTimeoutInvoke()
        {
            _panelCard.gameObject.SetActive(true);
            Tick.AddTimeoutInvoke(AddTimeoutInvoke1, 1.0f);
        }

        /// <summary>
        /// Third step: returns the egg to idle and hides it by zero scale. A new card then flies to
        /// its board slot; a repeat ends the overlay with the get icon and a tip.
        /// </summary>
        void AddTimeoutInvoke1()
        {
            if (_animator != null && _animator.state != null && _animator.skeleton != null)
            {
                _animator.state.SetAnimation(0, "idle", false);
            }
            
            _goldenEgg.transform.localScale = Vector3.zero;
            if (!_isRepeat)
            {
                // The final step is timed to fire when the fly tween finishes.
                Tick.AddTimeoutInvoke(AddTimeoutInvoke2, _tween.duration);
                var item = FindItem(_lastCard);
                if (item != null)
                {
                    // Setting the world position to the card slot and then reading localPosition
                    // converts that slot into the tween's local target.
                    _tween.transform.position = item.transform.position;
                    _tween.from = _tweenPos;
                    _tween.to = _tween.transform.localPosition;
                }
                _tween.ResetToBeginning();
                _tween.PlayForward();

                _tweenScale.ResetToBeginning();
                _tweenScale.PlayForward();
            }
            else
            {
                _get.SetActive(false);
                _get.SetActive(true);
                UIManager.ShowFloatTips(LangDefined.GetText("恭喜发现金蛋福袋！"), 1.0f);
                _panelCard.gameObject.SetActive(false);
                _mask.SetActive(false);
            }
        }

        /// <summary>
        /// Linear search by card number; returns null if no board card has it.
        /// </summary>
        ActivityGoldenEggsItem FindItem(int card)
        {
            for (int i = 0; i < _itemList.Count; i++)
            {
                var item = _itemList[i];
                if (item.cardId == card)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Final step: closes the overlay, marks the card and refreshes every line award and the
        /// final award, since the new card may complete a line.
        /// </summary>
        void AddTimeoutInvoke2()
        {
            _mask.SetActive(false);
            _panelCard.gameObject.SetActive(false);
            var item = FindItem(_lastCard);
            if (item != null)
            {
                item.RefreshGet();
            }
            _get.SetActive(false);
            // The same card number fills both placeholders of the tip.
            UIManager.ShowFloatTips(string.Format(LangDefined.GetText("恭喜发现{0}号水晶，已成功激活{1}号水晶"), _lastCard, _lastCard), 1.0f);
            for (int i = 0; i < _vAwardList.Count; i++)
            {
                _vAwardList[i].RefreshUI();
            }
            for (int i = 0; i < _hAwardList.Count; i++)
            {
                _hAwardList[i].RefreshUI();
            }
            if (_award != null)
            {
                _award.RefreshUI();
            }
        }

        /// <summary>
        /// While the activity is open: a finished round asks for a new board, a full board shows a
        /// tip, and otherwise a find is requested only when at least one cost item is owned.
        /// </summary>
        void OnFindClick(GameObject go)
        {
            if (ActivityManager.GetActivityOpenState(activityInfo) == ActivityOpenState.Activity)
            {
                if (_goldenEggsInfo.isGetOver)
                {
                    ActivityManager.ReqJoinActivity(activityInfo.id, 0, (int)MSG.ActivityGoldenEggs.Req.StateReqType.Creator, null, false, null);
                }
                else
                {
                    if (_goldenEggsInfo.cardList.Count >= _goldenEggsInfo.maxCard)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("已激活所有水晶，请领取完所有奖励后重新开始"), 1.0f);
                    }
                    else if (ItemManager.GetItemCount(_costId) > 0)
                    {
                        ActivityManager.ReqJoinActivity(activityInfo.id, 0, (int)MSG.ActivityGoldenEggs.Req.StateReqType.Find, null, false, null);
                    }
                    else
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("消耗不足!"), 1.0f);
                    }
                }
            }
            else
                UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"), 1.0f);
        }

        /// <summary>
        /// Refreshing the final award needs a final definition that is not yet claimed, an open
        /// activity and a successful diamond check.
        /// </summary>
        void OnRefreshClick(GameObject go)
        {
            if (_goldenEggsInfo.finalDef == null)
                return;
            if (ActivityManager.IsGetAwardOver(activityInfo, _goldenEggsInfo.finalDef))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("奖励已领取"), 1.0f);
                return;
            }

            if (ActivityManager.GetActivityOpenState(activityInfo) == ActivityOpenState.Activity)
            {
                if (CostManager.VerifyBlueDiamond(_refreshDiamond))
                {
                    // The confirm dialog is skipped when the no-alert time stored under key 100
                    // falls today; the alert passes that same key so its "don't remind today"
                    // option can set it.
                    if (!TimeManager.IsInTodayTimeLocal(PrefsManager.GetNoAlertTime((byte)100)))
                    {
                        string str = string.Format(LangDefined.GetText("是否消耗{0}{1}刷新终极大奖?"), _refreshDiamond, ItemFixedName.BlueDiamond);
                        AlertInfo info = new AlertInfo();
                        info.title = LangDefined.GetText("提示");
                        info.extraData = new object[] { LangDefined.GetText("今日不再提示"), (byte)100 };
                        info.message = str;
                        info.OnConfirm = (p) =>
                        {
                            ActivityManager.ReqJoinActivity(activityInfo.id, 0, (int)MSG.ActivityGoldenEggs.Req.StateReqType.Refresh, null, false, null);
                        };
                        UIManager.ShowAlert("CanSetStateAlertPanel", info);
                    }
                    else
                    {
                        ActivityManager.ReqJoinActivity(activityInfo.id, 0, (int)MSG.ActivityGoldenEggs.Req.StateReqType.Refresh, null, false, null);
                    }
                }
            }
            else
                UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"), 1.0f);
        }

        /// <summary>
        /// Toggles skip-animation mode and persists it under the key Init reads.
        /// </summary>
        void OnStateClick(GameObject go)
        {
            _stateButton.selected = !_stateButton.selected;
            PrefsManager.SetBool("App.ActivityGoldenEggs", _stateButton.selected);
        }

        public override void Start()
        {
        }
    }
}
