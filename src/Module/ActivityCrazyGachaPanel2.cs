/*
 * Shows one activity split into sub-events, with one tab per sub-event in a scrolling grid. The
 * selected tab is held in _tab, and _info and _def are read through it. RefreshShow then switches
 * between the draw view (_gacha) and the saved-results view (_result). Init clears the selection,
 * starts the per-second countdown and builds the tabs. OnEnable and OnDisable attach and detach
 * the button clicks and the handler's OnGachaBack, OnGachaSave and OnGachaGetAward events, and
 * each of those events redraws only when its id and subId match the selected sub-event. Tab views
 * and hero cards are pooled: reused by index, with leftovers hidden.
 */
using Spine.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;
using hot;
using Dalnoro.App.Activity;
using Dalnoro.App.Gacha;
using Dalnoro.App.Loader;
using Dalnoro.App.Prefs;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Mount;
using Dalnoro.Defined;
namespace Dalnoro.Module
{
    /// <summary>
    /// 疯狂扭蛋
    /// </summary>
    public class ActivityCrazyGachaPanel2 :Dalnoro.Hotfix.IGameHotFixActivityPanelInterface
    {
        /// <summary>
        /// 活动2用的
        /// </summary>
        private GameObject ActivityCrazyGachaTab;

        /// <summary>
        /// 倒计时
        /// </summary>
        private UILabel _timeLabel;
        /// <summary>
        /// 帮助按钮
        /// </summary>
        private Transform _helpButton;
        /// <summary>
        /// 滚动
        /// </summary>
        private UIScrollView _sv;
        private UIGrid _grid;
        /// <summary>
        /// 抽奖界面
        /// </summary>
        private GameObject _gacha;
        private GameObject _geted;
        private GameObject _gachaButton;
        private UILabel _timesLabel;
        private UILabel _desLabel;
        private GameObject _result;
        private GameObject _geted2;
        private UIGrid _resultGrid;
        private TabBar _resultTabBar;
        /// <summary>
        /// 领取
        /// </summary>
        private UIWidget _getButton;
        /// <summary>
        /// Created on the first ShowGacha call and reused after that; its passHotData is cleared on
        /// each use.
        /// </summary>
        private Defined.GachaDefinition _showDef;
        /// <summary>
        /// Pool of tab views. Entries past the number of tabs shown are hidden, not removed, and
        /// can be reused on the next RefreshTab.
        /// </summary>
        private List<ActivityCrazyGachaTab> _tabList = new List<ActivityCrazyGachaTab>();
        /// <summary>
        /// Pool of hero cards in the result grid, managed the same way as the tab pool.
        /// </summary>
        private List<HeroCard> _heroList = new List<HeroCard>();
        /// <summary>
        /// Stays null when no sub-event passed the filter in RefreshTab; _info and _def are null
        /// then, and most handlers return early.
        /// </summary>
        private ActivityCrazyGachaTab _tab;
        ActivityCrazyGachaSubInfo _info{get{if(_tab!=null){return _tab.subInfo;} return null;}}
        Defined.ActivityCrazyGachaDefinition _def{get{if(_tab!=null){return _tab.def;} return null;}}
        /// <summary>
        /// Pulls fresh progress into every pooled tab and redraws the selected one.
        /// </summary>
        public override void ActivityListInfoToReset()
        {
            RefreshItemInfo();
        }
        /// <summary>
        /// Reassigns each pooled tab's subInfo by its def.subId, including hidden tabs that still
        /// hold a def from an earlier Init. It does nothing when activityInfo or the handler's info
        /// is null.
        /// </summary>
        private void RefreshItemInfo()
        {
            if(activityInfo!=null)
            {
                ActivityCrazyGachaInfo info = HotfixActivityManager.activityCrazyGachaHandler.GetInfo(activityInfo);
                if(info!=null)
                {
                    for(int i=0;i<_tabList.Count;i++)
                    {
                        ActivityCrazyGachaTab item = _tabList[i];
                        if (item!=null)
                        {
                            if(item.def!=null)
                            {
                                ActivityCrazyGachaSubInfo subInfo = info.GetSubInfo(item.def.subId);
                                item.subInfo = subInfo;
                            }
                        }
                    }
                    RefreshShow();
                }
            }
        }
        /// <summary>
        /// Resolves every child view by path once; the other methods use these fields without null
        /// checks, except _helpButton.
        /// </summary>
        public override void Awake()
        {
            PrefabMount prefabMount = transform.GetComponent<PrefabMount>();
            ActivityCrazyGachaTab = prefabMount.GetGameObject("ActivityCrazyGachaTab");
            _sv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            _gacha = transform.Find("Gacha").gameObject;
            _gachaButton = _gacha.transform.Find("GachaButton").gameObject;
            _timesLabel = _gacha.transform.Find("TimesLabel").GetComponent<UILabel>();
            _geted = _gacha.transform.Find("Geted").gameObject;
            _result = transform.Find("Result").gameObject;
            _geted2 = _result.transform.Find("Geted").gameObject;
            _resultGrid = _result.transform.Find("Grid").GetComponent<UIGrid>();
            _resultTabBar = _result.transform.Find("TabBar").AddHComponent<TabBar>();
            _resultTabBar.Initialize(0);
            // Labels each result tab's selected and normal NameLabel with its 1-based position, so
            // index 0 shows "1".
            for (int i = 0; i < _resultTabBar.items.Count; i++)
            {
                TabBar.TabButton item = _resultTabBar.items[i];
                if (item.selectTarget != null)
            {
                Transform t = item.selectTarget.transform.Find("NameLabel");
                if (t != null)
                {
                    t.GetComponent<UILabel>().text = (i + 1).ToString();
                }
            }
                if (item.normalTarget != null)
            {
                Transform t = item.normalTarget.transform.Find("NameLabel");
                if (t != null)
                {
                    t.GetComponent<UILabel>().text = (i + 1).ToString();
                }
            }
            }
            _getButton = _result.transform.Find("GetButton").GetComponent<UIWidget>();
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _helpButton = transform.Find("HelpButton");
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
        }
        public override void CompleteBg(GameObject go)
        {
            
        }
        public override void CompleteTitle(GameObject go)
        {
            
        }
        /// <summary>
        /// 初始化一系列东西
        /// </summary>
        public override void Init(ActivityInfo info)
        {
            // Clearing the selection lets RefreshTab pick the first tab it shows as the new
            // selection.
            _tab = null;
            // Fills the time label right away. Removing before adding keeps a single tick
            // subscription when Init runs more than once.
            SecondsInvoke();
            Qingame.Utils.Tick.RemoveSecondsInvoke(SecondsInvoke);
            Qingame.Utils.Tick.AddSecondsInvoke(SecondsInvoke);
            RefreshTab();
        }
        /// <summary>
        /// Reads activityInfo and expects each child definition to be an
        /// ActivityCrazyGachaDefinition with sub-info available from the handler.
        /// </summary>
        private void RefreshTab()
        {
            ActivityCrazyGachaInfo info = HotfixActivityManager.activityCrazyGachaHandler.GetInfo(activityInfo);
            // Counts the tabs shown so far, which is also the next pool slot to fill.
            int index = 0;
            for (int i = 0; i < activityInfo.definition.childList.Count; i++)
            {
                ActivityCrazyGachaDefinition childDef = activityInfo.definition.childList[i] as ActivityCrazyGachaDefinition;
                ActivityCrazyGachaSubInfo subInfo = info.GetSubInfo(childDef.subId);
                // A sub-event gets a tab if the player has already drawn in it, or if the time
                // check shows it; otherwise it is skipped.
                if (subInfo.times>0 || HotfixActivityManager.activityCrazyGachaHandler.NotNarrowActivityOpenRange(activityInfo, childDef)== Enums.ActivityShowState.Show)
                {
                    ActivityCrazyGachaTab tab = GetItem(index);
                    tab.Init(subInfo, childDef);
                    index++;
                    if(_tab==null)
                    {
                        _tab = tab;
                    }
                }
            }
            // Hides leftover pooled tabs. For example, with 3 pooled and 2 shown, the tab at index
            // 2 is hidden.
            for (int i = index; i < _tabList.Count; i++)
            {
                _tabList[i].gameObject.SetActive(false);
            }
            _grid.Reposition();
            _sv.ResetPosition();
            // When no tab is shown, nothing is redrawn, and the draw and result views keep
            // whatever they last showed.
            if(_tab!=null)
            {
                _tab.SetSelect(true);
                SelectTabToRefreshUI();
            }
        }
        /// <summary>
        /// Returns the pooled tab at index and activates it, or creates one when the pool is
        /// exhausted.
        /// </summary>
        private ActivityCrazyGachaTab GetItem(int index)
        {
            if (index < _tabList.Count)
            {
                ActivityCrazyGachaTab item = _tabList[index];
                item.gameObject.SetActive(true);
                return item;
            }
            else
            {
                 // The new tab is instantiated from the mounted prefab under the grid. If its
                 // HotfixItem has no panel yet, it is initialized by name so that panel becomes
                 // the ActivityCrazyGachaTab. The click handler is attached here as well as in
                 // OnEnable.
                 HotfixItem hotfixItem= NGUITools.AddChild(_grid.gameObject,ActivityCrazyGachaTab).GetComponent<HotfixItem>();
                if (hotfixItem.panel == null)
                {
                    hotfixItem.InitWithHotfixName(nameof(ActivityCrazyGachaTab));
                }
                ActivityCrazyGachaTab item =  hotfixItem.panel as ActivityCrazyGachaTab;
                    UIEventListener.Get(item.gameObject).onClick += OnTabClick;
                    _tabList.Add(item);
                return item;
            }
        }
        /// <summary>
        /// Runs every second while subscribed and rewrites the remaining-time text.
        /// </summary>
        private void SecondsInvoke()
        {
            string desc;
            ActivityManager.GetActivityTimeDes(out desc,activityInfo,true);
            _timeLabel.text = desc;
        }
        public override void OnDestory()
        {
            Qingame.Utils.Tick.RemoveSecondsInvoke(SecondsInvoke);
        }
        /// <summary>
        /// Undoes each subscription made in OnEnable, plus the tick. It resets the result tab
        /// selection to -1 so the next show starts with no result tab selected.
        /// </summary>
        public override void OnDisable()
        {
            Qingame.Utils.Tick.RemoveSecondsInvoke(SecondsInvoke);
            if(_helpButton!=null)
            {
                UIEventListener.Get(_helpButton.gameObject).onClick -= OnHelpClick;
            }
            UIEventListener.Get(_getButton.gameObject).onClick -= OnGetClick;
            UIEventListener.Get(_gachaButton).onClick -= OnGachaClick;
            _resultTabBar.OnSelectChanged -= OnSelectChanged;
            _resultTabBar.SelectIndex = -1;
            HotfixActivityManager.activityCrazyGachaHandler.OnGachaBack -= OnGachaBack;
            HotfixActivityManager.activityCrazyGachaHandler.OnGachaSave -= OnGachaSave;
            HotfixActivityManager.activityCrazyGachaHandler.OnGachaGetAward -= OnGachaGetAward;
            for(int i=0;i<_tabList.Count;i++)
            {
                UIEventListener.Get(_tabList[i].gameObject).onClick -= OnTabClick;
            }
        }
        /// <summary>
        /// Tab clicks are removed before being added, because tabs created in GetItem already carry
        /// the handler and would otherwise fire twice.
        /// </summary>
        public override void OnEnable()
        {
            if(_helpButton!=null)
            {
                UIEventListener.Get(_helpButton.gameObject).onClick += OnHelpClick;
            }
            UIEventListener.Get(_getButton.gameObject).onClick += OnGetClick;
            UIEventListener.Get(_gachaButton).onClick += OnGachaClick;
            _resultTabBar.OnSelectChanged += OnSelectChanged;
            HotfixActivityManager.activityCrazyGachaHandler.OnGachaBack += OnGachaBack;
            HotfixActivityManager.activityCrazyGachaHandler.OnGachaSave += OnGachaSave;
            HotfixActivityManager.activityCrazyGachaHandler.OnGachaGetAward += OnGachaGetAward;
            for(int i=0;i<_tabList.Count;i++)
            {
                UIEventListener.Get(_tabList[i].gameObject).onClick -= OnTabClick;
                UIEventListener.Get(_tabList[i].gameObject).onClick += OnTabClick;
            }
        }
        /// <summary>
        /// Clicks on the already selected tab are ignored. Switching deselects the old tab, clears
        /// the result tab selection and redraws.
        /// </summary>
        private void OnTabClick(GameObject go)
        {
            HotfixItem item = go.GetComponent<HotfixItem>();
            if(item!=null)
            {
                if(item.panel is ActivityCrazyGachaTab)
                {
                    ActivityCrazyGachaTab it = item.panel as ActivityCrazyGachaTab;
                    if(it!= _tab)
                    {
                        if(_tab!=null)
                        {
                            _tab.SetSelect(false);
                        }
                        _tab = it;
                        _tab.SetSelect(true);
                        _resultTabBar.SelectIndex = -1;
                        SelectTabToRefreshUI();
                    }
                }
            }
        }
        private void SelectTabToRefreshUI()
        {
            RefreshShow();
        }
        /// <summary>
        /// Like OnGachaSave, this redraws only for the selected sub-event, matched by both id and
        /// subId.
        /// </summary>
        private void OnGachaGetAward(uint id, uint subId)
        {
            if (_def != null)
            {
                if (_def.id == id)
                {
                    if (_def.subId == subId)
                    {
                        RefreshShow();
                    }
                }
            }
        }
        private void OnGachaSave(uint id, uint subId)
        {
            if (_def != null)
            {
                if (_def.id == id)
                {
                    if (_def.subId == subId)
                    {
                        RefreshShow();
                    }
                }
            }
        }
        /// <summary>
        /// Opens the result module with the sub-event's lastList before redrawing. Passing false
        /// leaves the skip choice to the animation preference.
        /// </summary>
        private void OnGachaBack(uint id, uint subId)
        {
            if (_def != null)
            {
                if (_def.id == id)
                {
                    if (_def.subId == subId)
                    {
                        ShowGacha(_info.lastList, false);
                        RefreshShow();
                    }
                }
            }
        }
        /// <summary>
        /// Has three states. If already claimed, it shows the saved list at selectIndex with all
        /// result tabs and the claim button hidden, or falls back to the draw view with a zero
        /// count when selectIndex is -1 or out of range. If draws remain, it shows the draw view
        /// with the remaining count, so def.times 3 and info.times 1 gives 2. Once all draws are
        /// used, it shows one result tab per saved list, selects the first, and greys the claim
        /// button unless IsCanGet allows a claim.
        /// </summary>
        private void RefreshShow()
        {
            if (_def == null)
            {
                return;
            }
            _desLabel.text = _def.des;
            if (HotfixActivityManager.activityCrazyGachaHandler.IsGeted(_def))
            {
                if (_info.selectIndex!=-1 && _info.saveDict.Count> _info.selectIndex)
                {
                    _gacha.SetActive(false);
                    _result.SetActive(true);
                    for (int i = 0; i < _resultTabBar.items.Count; i++)
                    {
                        _resultTabBar.items[i].target.SetActive(false);
                    }
                    // The saved list is drawn directly below, so no result tab stays selected.
                    _resultTabBar.SelectIndex = -1;
                    RefreshHeroList(_info.saveDict[_info.selectIndex]);
                    _getButton.gameObject.SetActive(false);
                    _geted2.SetActive(true);
                }
                else
                {
                    _gacha.SetActive(true);
                    _result.SetActive(false);
                    _geted.SetActive(true);
                    _timesLabel.text = LangDefined.GetText("召唤次数:0");
                    _resultTabBar.SelectIndex = -1;
                }
                return;
            }
            if (_info.times < _def.times)
            {
                _gacha.SetActive(true);
                _result.SetActive(false);
                _geted.SetActive(false);
                _timesLabel.text = string.Format(LangDefined.GetText("召唤次数:{0}"), _def.times - _info.times);
                _resultTabBar.SelectIndex = -1;
            }
            else
            {
                _gacha.SetActive(false);
                _result.SetActive(true);
                for (int i = 0; i < _resultTabBar.items.Count; i++)
                {
                    // Only tabs with a saved list are shown; with 2 saved lists, tabs 0 and 1
                    // show.
                    _resultTabBar.items[i].target.SetActive(i < _info.saveDict.Count);
                }
                _resultTabBar.SelectIndex = 0;
                _getButton.gameObject.SetActive(true);
                _geted2.SetActive(false);
                bool b = HotfixActivityManager.activityCrazyGachaHandler.IsCanGet(_info, _def,false);
                _getButton.SetGray(!b);
            }
        }
        /// <summary>
        /// An index of -1 is the cleared state and draws nothing. Any other index must be below
        /// saveDict.Count.
        /// </summary>
        private void OnSelectChanged(int index)
        {
            if(_info==null)
            {
                return;
            }
            if (index!=-1)
            {
                RefreshHeroList(_info.saveDict[index]);
            }
        }
        /// <summary>
        /// Entries lacking info or heroInfo are skipped, and curr counts only the filled cards so
        /// they stay contiguous. For example, 5 entries with one missing give 4 cards, and any
        /// further pooled cards are hidden.
        /// </summary>
        private void RefreshHeroList(List<ActivityCrazyGachaHeroInfo> list)
        {
            int curr = 0;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].info != null)
                {
                    if (list[i].info.heroInfo != null)
                    {
                        var card = GetHeroCard(curr);
                        card.Init(list[i].info.heroInfo); curr++;
                    }
                }
            }
            for (int i = curr; i < _heroList.Count; i++)
            {
                _heroList[i].gameObject.SetActive(false);
            }
            _resultGrid.Reposition();
        }
        /// <summary>
        /// New cards are added under the result grid and sized to 120 before use.
        /// </summary>
        private HeroCard GetHeroCard(int index)
        {
            if (index < _heroList.Count)
            {
                HeroCard card = _heroList[index];
                card.gameObject.SetActive(true);
                return card;
            }
            else
            {
                HeroCard card = AssetManager.AddUIComponent<HeroCard>(_resultGrid.gameObject);
                _heroList.Add(card);
                card.SetSize(120);
                return card;
            }
        }
        /// <summary>
        /// Does nothing for a claimed sub-event; otherwise it takes the same path as the result
        /// module's ten callback.
        /// </summary>
        private void OnGachaClick(GameObject go)
        {
            if(_def == null)
            {
                return;
            }
            //已经领取了礼包
            if (HotfixActivityManager.activityCrazyGachaHandler.IsGeted(_def))
            {
                return;
            }
            TenClickEvent();
        }
        /// <summary>
        /// 扭蛋效果
        /// </summary>
        private void ShowGacha(List<ActivityCrazyGachaHeroInfo> list, bool directShow = false)
        {
            if (_def == null)
            {
                return;
            }
            if (_showDef == null)
            {
                _showDef = new GachaDefinition();
            }
            _showDef.passHotData.Clear();
            _showDef.passHotData["newSaveId"]=_def.id.ToString();
            if (!PrefsManager.enabledGachaPerformAnim || directShow)
            {
                GachaManager.isSkipClick = true;
                GachaManager.needResultShowEggEffect = false;
            }
            else
            {
                GachaManager.isSkipClick = false;
                GachaManager.needResultShowEggEffect = false;
            }
            Action onOneClick = () => { OneClickEvent(); };
            Action onTenClick = () => { TenClickEvent(); };
            List<GachaResultItemInfo> itemList = new List<GachaResultItemInfo>();
            for (int i = 0; i < list.Count; i++)
            {
                GachaResultItemInfo itemInfo = list[i].info;
                itemList.Add(itemInfo);
            }
            UIManager.ShowModule("GachaResultPanel", new object[] { itemList, _showDef, onOneClick, onTenClick });
        }
        private void OneClickEvent()
        {
        }
        private void TenClickEvent()
        {
            ToGacha();
        }
        /// <summary>
        /// Checks in order that the activity is still open and that draws remain, showing a tip on
        /// either failure, before sending the Gacha join request.
        /// </summary>
        private void ToGacha()
        {
            if (_def == null)
            {
                return;
            }
            ActivityOpenState state = ActivityManager.GetActivityOpenState(activityInfo.id);
            if (state != ActivityOpenState.Activity)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"), 1);
                return;
            }
            if (_info.times>= _def.times)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("召唤次数已达上限"), 1);
                return;
            }
            ActivityManager.ReqJoinActivity(_def.id, _def.subId, ActivityCrazyGachaHandler.Gacha);
        }
        /// <summary>
        /// Requires a selected result tab, an unclaimed sub-event, IsCanGet true, the hero-count
        /// check for 10 passing, and all draws used. Confirmation then sends GetAward with the tab
        /// index plus one, so tab 0 sends 1; SelectIndex is read when the player confirms.
        /// </summary>
        private void OnGetClick(GameObject go)
        {
            if (_def == null)
            {
                return;
            }
            //已经领取了礼包
            if (_resultTabBar.SelectIndex != -1)
            {
                if (HotfixActivityManager.activityCrazyGachaHandler.IsGeted(_def))
                {
                    return;
                }
                else
                {
                    if (HotfixActivityManager.activityCrazyGachaHandler.IsCanGet(_info, _def,true))
                    {
                        if (!HeroManager.VerifyHeroCount(10, true))
                        {
                            return;
                        }
                        if (_info.times < _def.times)
                        {
                            return;
                        }
                        string a = LangDefined.GetText("是否确定选择?");
                        UIManager.ShowAlert("DefaultConfirmAlertPanel",a, delegate (object o) {
                            ActivityManager.ReqJoinActivity(_def.id, _def.subId, ActivityCrazyGachaHandler.GetAward, _resultTabBar.SelectIndex + 1, true);
                        });
                    }
                }
            }
        }
        /// <summary>
        /// Shows the parent activity's name and description, not the selected sub-event's.
        /// </summary>
        private void OnHelpClick(GameObject go)
        {
            UIManager.ShowModule("DesPanel", new string[] { activityInfo.definition.name, activityInfo.definition.des });
        }
        public override void Start()
        {
            
        }
    }
}
