/*
 * Drives a hero-summon activity panel. It shows the wish hero, the cost icons for single and ten
 * pulls, a progress bar, the remaining-count labels and a reward preview, all read from the
 * HeroCallData bound in Init. Awake caches child nodes once. OnEnable and OnDisable add and remove
 * the click and manager-event handlers as a matched pair. RefreshUI rebuilds every section and
 * starts a per-frame SecondsInvoke callback through Tick, which animates the bar and reacts to
 * changes in the free state. Clicks are checked in order (animation, activity open, hero chosen,
 * limits, item counts) before a join request goes out through HotfixActivityManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Enums;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Qingame.Utils;
using Dalnoro.App.Cache;
using Dalnoro.Defined.Hotfix;
using Dalnoro.Mount;
using Dalnoro.Module;
using Dalnoro.App.Activity;

namespace Dalnoro.Module
{
    internal class ActivityHeroCallPanel : Hotfix.IGameHotFixActivityPanelInterface
    {
        private UILabel _timeLabel;

        private GameObject _helpBtn;

        private GameObject _selectHeroBtn;
        private GameObject _oneBtn;
        private GameObject _tenBtn;

        private UILabel _selectHeroLabel;
        private UILabel _LimitTimesLabel;

        private CommonIcon _oneIcon1;
        private CommonIcon _oneIcon2;
        private CommonIcon _tenIcon1;
        private CommonIcon _tenIcon2;

        private ListCache<CommonIcon> _iconList;
        private CommonIcon _heroIcon;

        /// <summary>
        /// Holds the original parent of each reward icon, in the same order as _iconList, so
        /// RefreshIconList can re-parent icon i under parents[i].
        /// </summary>
        private List<Transform> parents = new List<Transform>();
        /// <summary>
        /// Bound in Init. Most refresh methods dereference it without a null check, so they rely on
        /// RefreshUI or RefreshBtn having passed their guards first.
        /// </summary>
        private App.Activity.HeroCallData _data;

        private UILabel _desLabel;
        private GameObject _heroShow;

        private GameObject _freeLabel;

        private UILabel _processLabel;
        private UIProgressBar _bar;

        private GameObject _costLabel;
        private ToggleButton toggle0;
        private ToggleButton toggle1;

        private CommonIcon toggleIcon0;
        private CommonIcon toggleIcon1;

        /// <summary>
        /// Selected cost mode. 0 uses the exCost1/exCost10 definitions and 1 uses cost1/cost10.
        /// Init sets it to 1 through SelectToggle.
        /// </summary>
        private int select;

        /// <summary>
        /// Last free state that RefreshBtn applied. SecondsInvoke compares it with _data.isFree so
        /// the buttons are rebuilt only when that flag flips.
        /// </summary>
        private bool _isFree;

        public override void ActivityListInfoToReset()
        {
        }

        public override void Awake()
        {
            // Each Find result is dereferenced at once, so the prefab must contain these children.
            // The one exception is the "Toggles" group, which is null-checked further down.
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();

            _helpBtn = transform.Find("RewardDetail").gameObject;

            _selectHeroBtn = transform.Find("HeroBtn").gameObject;

            _oneBtn = transform.Find("OneButton").gameObject;
            _costLabel = _oneBtn.transform.Find("Label").gameObject;
            _tenBtn = transform.Find("TenButton").gameObject;

            _selectHeroLabel = transform.Find("ExchangLimitLabel").GetComponent<UILabel>();
            _LimitTimesLabel = _oneBtn.transform.Find("TimesLabel").GetComponent<UILabel>();

            _oneIcon1 = AssetManager.AddUIComponent<CommonIcon>(_oneBtn.transform.Find("Icon1"));
            _oneIcon1.SetSize(65, 65);
            _oneIcon1.isShowBorder = false;
            _oneIcon2 = AssetManager.AddUIComponent<CommonIcon>(_oneBtn.transform.Find("Icon2"));
            _oneIcon2.SetSize(65, 65);
            _oneIcon2.isShowBorder = false;

            _tenIcon1 = AssetManager.AddUIComponent<CommonIcon>(_tenBtn.transform.Find("Icon1"));
            _tenIcon1.SetSize(65, 65);
            _tenIcon1.isShowBorder = false;
            _tenIcon2 = AssetManager.AddUIComponent<CommonIcon>(_tenBtn.transform.Find("Icon2"));
            _tenIcon2.SetSize(65, 65);
            _tenIcon2.isShowBorder = false;

            _heroIcon = AssetManager.AddUIComponent<CommonIcon>(transform.Find("HeroIcon"));
            _heroIcon.SetSize(80, 80);

            _iconList = new ListCache<CommonIcon>(null);
            Transform parent = transform.Find("Icons");
            // Every child of "Icons" becomes a pooled CommonIcon. Its parent is recorded before
            // any re-parenting, so parents[i] always lines up with _iconList[i].
            for (int i = 0; i < parent.transform.childCount; i++)
            {
                CommonIcon icon = GameObjectPoolManager.iconCache.AddComponent(parent.transform.GetChild(i).gameObject);

                parents.Add(icon.transform.parent);

                _iconList.Add(icon);
            }

            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _heroShow = transform.Find("HeroIcon/UnSelectSp").gameObject;

            _freeLabel = _oneBtn.transform.Find("FreeLabel").gameObject;

            _bar = transform.Find("LivenessBar").GetComponent<UIProgressBar>();
            _processLabel = _bar.transform.Find("Label").GetComponent<UILabel>();

            parent = transform.Find("Toggles");
            // The toggle group is optional. When it is absent, toggle0, toggle1 and their icons
            // stay null, and every later use checks toggle0 or toggleIcon0/1 before touching them.
            if (parent != null)
            {
                toggle0 = parent.Find("Toggle0").AddComponent<ToggleButton>();
                toggleIcon0 = AssetManager.AddUIComponent<CommonIcon>(toggle0.transform.Find("Icon"));
                toggle1 = parent.Find("Toggle1").AddComponent<ToggleButton>();
                toggleIcon1 = AssetManager.AddUIComponent<CommonIcon>(toggle1.transform.Find("Icon"));
            }
        }

        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        private void RefreshUI()
        {
            // The guard protects all the Refresh* calls below, which read _data.GetFirstDef
            // without checking it again.
            if (_data == null || _data.GetFirstDef == null)
            {
                return;
            }

            _desLabel.text = _data.info.definition.des;

            // Clears the animation flag on every full refresh, so OnCostClick does not block
            // further pulls and UpdateProcess stops moving the bar.
            _data.iscan = false;

            // Runs once right away so the time label and the free-state buttons are filled before
            // the first Tick callback.
            SecondsInvoke();

            // Removing before adding keeps exactly one registration, even though RefreshUI is
            // called again from Init, from list-info events and from service pushes.
            Tick.RemoveFrameInvoke(SecondsInvoke);
            Tick.AddFrameInvoke(SecondsInvoke);

            RefreshLimitTimes();
            RefreshBtn();
            RefreshHeroIcon();
            RefreshIconList();
            RefreshProcess();
        }

        private void RefreshProcess()
        {
            // The bar shows progress inside the current block of ten pulls. For example, allTimes
            // 23 gives rate 3, so the bar is at 0.3 and the label reads "3/10".
            float rate = _data.allTimes % 10;

            _bar.value = rate / 10f;
            _processLabel.text = rate + "/10";
        }

        private void UpdateProcess()
        {
            if (_data == null)
            {
                return;
            }
            // Runs on each Tick callback while iscan is set. The bar moves up 0.02 per call and
            // wraps to 0 once it reaches 1, so it keeps looping until durtimes runs out.
            if (_data.iscan)
            {
                _bar.value += 0.02f;
                if (_bar.value >= 1)
                {
                    _bar.value = 0;
                }

                {
                    // With durtimes at 0.2, roughly ten calls pass before it reaches zero. It is
                    // then reset to 0.2 for the next run, the flag is cleared, ShowItemList is
                    // called, and RefreshProcess snaps the bar back to the real allTimes value.
                    _data.durtimes -= 0.02f;
                    if (_data.durtimes <= 0)
                    {
                        _data.durtimes = 0.2f;
                        _data.iscan = false;
                        App.Property.PropertyManager.ShowItemList("", 1);

                        RefreshProcess();
                    }
                }
            }
        }

        private void RefreshLimitTimes()
        {
            // A subId of 0 means no wish hero has been chosen, so the guaranteed-hero countdown is
            // hidden. The item-use label below is updated in either case.
            if (_data.subId == 0)
            {
                _selectHeroLabel.gameObject.SetActive(false);
            }
            else
            {
                _selectHeroLabel.gameObject.SetActive(true);
                _selectHeroLabel.text = string.Format(Defined.LangDefined.GetText("剩余{0}次必出心愿英雄"), _data.limitTimes);
            }

            _LimitTimesLabel.text = string.Format(Defined.LangDefined.GetText("剩余使用勾玉次数:{0}"), _data.limitItemTimes);
        }

        /// <summary>
        /// Registered with Tick.AddFrameInvoke, so it runs on every Tick callback, not once per
        /// second. It drives the bar animation, catches changes in the free state and rewrites the
        /// remaining-time text.
        /// </summary>
        private void SecondsInvoke()
        {
            UpdateProcess();

            if (_isFree != _data.isFree)
            {
                RefreshBtn();
            }

            string des = string.Empty;
            App.Activity.ActivityManager.GetActivityTimeDes(out des, _data.info);
            _timeLabel.text = des;
        }

        /// <summary>
        /// Writes the cost item, its amount and the count label only into the icons that are
        /// currently active. It must therefore run after RefreshBtn has set their visibility, which
        /// RefreshBtn does by calling it last.
        /// </summary>
        private void RefreshItemIcon()
        {
            Defined.AwardInfoDefinition des = _data.GetFirstDef.cost1;
            if (_oneIcon1.gameObject.activeSelf)
            {
                App.UI.UIUtil.UpdateIcon(_oneIcon1, des.id, des.type, des.count, true, false, 0, null, Enums.TipsTriggerType.Tap);
                _oneIcon1.isShowBorder = false;
                _oneIcon1.numLabel = des.count.ToString();
            }

            // The toggle icons show only which item each mode uses (count 0). toggleIcon1 gets the
            // cost1 item and toggleIcon0 gets the exCost1 item, which matches select 1 and select
            // 0.
            if (toggleIcon1 != null)
            {
                App.UI.UIUtil.UpdateIcon(toggleIcon1, des.id, des.type, 0, true, false, 0, null, Enums.TipsTriggerType.Tap);
                toggleIcon1.isShowBorder = false;
            }

            des = _data.GetFirstDef.exCost1;
            if (_oneIcon2.gameObject.activeSelf)
            {
                App.UI.UIUtil.UpdateIcon(_oneIcon2, des.id, des.type, des.count, true, false, 0, null, Enums.TipsTriggerType.Tap);
                _oneIcon2.isShowBorder = false;
                _oneIcon2.numLabel = des.count.ToString();
            }

            if (toggleIcon0 != null)
            {
                App.UI.UIUtil.UpdateIcon(toggleIcon0, des.id, des.type, 0, true, false, 0, null, Enums.TipsTriggerType.Tap);
                toggleIcon0.isShowBorder = false;
            }

            des = _data.GetFirstDef.cost10;
            if (_tenIcon1.gameObject.activeSelf)
            {
                App.UI.UIUtil.UpdateIcon(_tenIcon1, des.id, des.type, des.count, true, false, 0, null, Enums.TipsTriggerType.Tap);
                _tenIcon1.isShowBorder = false;
                _tenIcon1.numLabel = des.count.ToString();
            }

            des = _data.GetFirstDef.exCost10;
            if (_tenIcon2.gameObject.activeSelf)
            {
                App.UI.UIUtil.UpdateIcon(_tenIcon2, des.id, des.type, des.count, true, false, 0, null, Enums.TipsTriggerType.Tap);
                _tenIcon2.isShowBorder = false;
                _tenIcon2.numLabel = des.count.ToString();
            }
        }

        /// <summary>
        /// All icons are hidden first, so any slot not filled below stays hidden when the reward
        /// group shrinks or is missing.
        /// </summary>
        private void RefreshIconList()
        {
            if (_iconList == null || _iconList.Count <= 0)
            {
                return;
            }
            for (int i = 0; i < _iconList.Count; i++)
            {
                _iconList[i].gameObject.SetActive(false);
            }

            var list = Defined.Hotfix.HotfixActivityDefined.GetActivityGhostGroupDefintion(_data.info.id, _data.GetFirstDef.rewardGroup);
            if (list == null || list.Count <= 0)
            {
                return;
            }

            List<Defined.ActivityGhostGachaGroupDefintion> newlist = new List<Defined.ActivityGhostGachaGroupDefintion>();

            // Only entries with an award definition and isShow set are kept. If there are more
            // entries than icons, the extra ones are not shown.
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].awardDef != null && list[i].isShow)
                {
                    newlist.Add(list[i]);
                }
            }

            for (int i = 0; i < newlist.Count; i++)
            {
                Defined.ActivityGhostGachaGroupDefintion def = newlist[i];
                if (i < _iconList.Count)
                {
                    CommonIcon icon = _iconList[i];
                    // Pooled icons may have been moved, so each one is put back under its recorded
                    // parent at the local origin before it is shown.
                    icon.transform.parent = parents[i];
                    icon.transform.localPosition = Vector3.zero;
                    icon.gameObject.SetActive(true);
                    icon.isTrigger = true;
                    // Unregistering before registering stops repeated refreshes from stacking
                    // several tip handlers on the same icon. A tip is registered only when an item
                    // definition exists for the award id.
                    App.UI.TipsManager.UnRegister(icon.gameObject);
                    var itemDef = Defined.ItemDefined.GetInstance().GetItemDefinition(def.awardDef.id);
                    if (itemDef != null)
                    {
                        App.UI.TipsManager.RegisterClick("ItemTipsSkin", icon.gameObject, 2, itemDef);
                    }
                    App.UI.UIUtil.UpdateIcon(icon, def.awardDef.id, def.awardDef.type, def.awardDef.count, true, true, 0, null, Enums.TipsTriggerType.Tap);
                }
            }
        }

        private void RefreshBtn()
        {
            if (_data == null || _data.GetFirstDef == null)
            {
                return;
            }
            _isFree = _data.isFree;
            // In the free state only one ten-pull icon is visible: tenIcon2 for select 0 and
            // tenIcon1 for select 1. The single button shows the free label instead of a cost. If
            // select is neither 0 nor 1, icon visibility is left as it was.
            if (_data.isFree)
            {
                _costLabel.gameObject.SetActive(false);
                _freeLabel.SetActive(true);
                if (select == 0)
                {
                    _oneIcon1.gameObject.SetActive(false);
                    _oneIcon2.gameObject.SetActive(false);
                    _tenIcon1.gameObject.SetActive(false);
                    _tenIcon2.gameObject.SetActive(true);
                }
                else if (select == 1)
                {
                    _oneIcon1.gameObject.SetActive(false);
                    _oneIcon2.gameObject.SetActive(false);
                    _tenIcon1.gameObject.SetActive(true);
                    _tenIcon2.gameObject.SetActive(false);
                }
            }
            else
            {
                _freeLabel.gameObject.SetActive(false);
                _costLabel.gameObject.SetActive(true);
                // In the paid state select 0 shows the exCost icons (oneIcon2, tenIcon2) and
                // select 1 shows the cost icons (oneIcon1, tenIcon1). This matches the definitions
                // OnCostClick charges.
                if (select == 0)
                {
                    _oneIcon1.gameObject.SetActive(false);
                    _oneIcon2.gameObject.SetActive(true);
                    _tenIcon1.gameObject.SetActive(false);
                    _tenIcon2.gameObject.SetActive(true);
                }
                else if (select == 1)
                {
                    _oneIcon1.gameObject.SetActive(true);
                    _oneIcon2.gameObject.SetActive(false);
                    _tenIcon1.gameObject.SetActive(true);
                    _tenIcon2.gameObject.SetActive(false);
                }
            }
            RefreshItemIcon();
        }

        private void RefreshHeroIcon()
        {
            // The "UnSelectSp" placeholder stays hidden unless no hope-group definition exists for
            // the current subId or its unit definition is missing. In those cases the placeholder
            // is shown and the hero icon is cleared.
            _heroShow.gameObject.SetActive(false);
            var def = Defined.Hotfix.HotfixActivityDefined.GetDefBySubId(_data.info.id, _data.GetFirstDef.hopeGroup, _data.subId);
            if (def == null)
            {
                _heroShow.gameObject.SetActive(true);
                _heroIcon.Clear();
                return;
            }

            var unitDef = Defined.UnitDefined.GetInstance().GetUnitDefinition(def.unitId);
            if (unitDef == null)
            {
                _heroShow.gameObject.SetActive(true);
                _heroIcon.Clear();
                return;
            }

            _heroIcon.Init(unitDef);
            _heroIcon.numLabel = "";
        }

        public override void Init(App.Activity.ActivityInfo info)
        {
            // An info with no definition leaves _data unbound. Later refreshes then return at
            // their null guards.
            if (info == null || info.definition == null)
            {
                return;
            }
            _data = App.Activity.HotfixActivityManager.activityHeroCallHandler.GetDataById(info.id);

            // Defaults to mode 1 (the cost1/cost10 items). SelectToggle calls RefreshBtn, which
            // returns early if _data is still null, so RefreshUI follows to fill the whole panel.
            SelectToggle(1);
            RefreshUI();
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Mirrors every subscription made in OnEnable. The frame callback is removed here too,
            // because RefreshUI adds it and it would otherwise keep firing while the panel is
            // hidden.
            UIEventListener.Get(_oneBtn).onClick -= OnCostClick;
            UIEventListener.Get(_tenBtn).onClick -= OnCostClick;
            UIEventListener.Get(_helpBtn).onClick -= OnHelpClick;
            UIEventListener.Get(_selectHeroBtn).onClick -= OnSelectHeroClick;
            App.Property.ItemManager.OnCountChange -= OnCountChange;

            App.Activity.ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
            App.Activity.ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;

            Tick.RemoveFrameInvoke(SecondsInvoke);

            if (_iconList != null && _iconList.Count > 0)
            {
                for (int i = 0; i < _iconList.Count; i++)
                {
                    App.UI.TipsManager.UnRegister(_iconList[i].gameObject);
                }
            }
            App.Activity.ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;
            if (toggle0 != null)
            {
                UIEventListener.Get(toggle0).onClick -= OnClickToggle;
                UIEventListener.Get(toggle1).onClick -= OnClickToggle;
            }
            // Called without a null check. It depends on Awake having created _iconList before the
            // panel is first disabled.
            _iconList.OnDisable();
        }

        private void OnGetActivityListInfo()
        {
            RefreshUI();
        }

        private void OnServicePushActivityChange(uint id, bool flag)
        {
            // Only pushes for this panel's own activity id trigger a full rebuild.
            if (activityInfo != null && id == activityInfo.id)
            {
                RefreshUI();
            }
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_oneBtn).onClick += OnCostClick;

            UIEventListener.Get(_tenBtn).onClick += OnCostClick;

            UIEventListener.Get(_helpBtn).onClick += OnHelpClick;
            UIEventListener.Get(_selectHeroBtn).onClick += OnSelectHeroClick;
            App.Property.ItemManager.OnCountChange += OnCountChange;

            App.Activity.ActivityManager.OnJoinActivityEvent += OnJoinActivityEvent;
            App.Activity.ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
            App.Activity.ActivityManager.OnGetActivityListInfo += OnGetActivityListInfo;
            if (toggle0 != null)
            {
                UIEventListener.Get(toggle0).onClick += OnClickToggle;
                UIEventListener.Get(toggle1).onClick += OnClickToggle;
            }
        }

        private void OnJoinActivityEvent(uint activityId, uint step, string type, int? param)
        {
            // Reacts only to the param values 1 and 2. Value 1 refreshes the hero icon and limits,
            // value 2 refreshes the buttons and limits, and any other value, including null, is
            // ignored.
            if (param != null)
            {
                if (param == 1)
                {
                    RefreshHeroIcon();
                    RefreshLimitTimes();
                    return;
                }

                if (param == 2)
                {
                    RefreshBtn();
                    RefreshLimitTimes();
                }
            }
        }

        private void OnCountChange(uint id, long num)
        {
            // Both single-pull cost definitions must exist. Only count changes of the cost1 or
            // exCost1 item rebuild the buttons. The ten-pull item ids are not checked here.
            if (_data == null || _data.GetFirstDef == null ||
                _data.GetFirstDef.cost1 == null || _data.GetFirstDef.exCost1 == null)
            {
                return;
            }

            if (id == _data.GetFirstDef.cost1.id || id == _data.GetFirstDef.exCost1.id)
            {
                RefreshBtn();
            }
        }

        public override void Start()
        {
        }

        private void OnHelpClick(GameObject go)
        {
            App.UI.UIManager.ShowModule("DesPanel", Defined.TextDefined.GetInstance().GetDefinition("ActivityHeroCallTip"));
        }

        private void OnSelectHeroClick(GameObject go)
        {
            SelectHeroInfo info = new SelectHeroInfo();
            // The selection panel reports the chosen id back through ReqActivityHeroId, and is
            // passed the current subId and hope group so it can show the existing choice.
            info.act = ReqActivityHeroId;
            info.currentHeroId = _data.subId;
            info.group = _data.GetFirstDef.hopeGroup;
            info.activityInfo = _data.info;
            App.UI.UIManager.ShowModule(HotfixUIModuleName.ActivitySelectHeroPanel, info);
        }

        private void ReqActivityHeroId(uint subId)
        {
            // A subId of 0 is rejected, so no request is sent when the selection panel returns
            // nothing.
            if (activityInfo == null || activityInfo.definition == null ||
                subId == 0)
            {
                return;
            }

            // If the activity is no longer in the Activity open state, a float tip is shown and no
            // request is sent.
            if (App.Activity.ActivityManager.GetActivityOpenState(activityInfo.id) != App.Activity.ActivityOpenState.Activity)
            {
                UIManager.ShowFloatTips(Defined.LangDefined.GetText("活动已过期"));
                return;
            }

            App.Activity.ActivityManager.ReqJoinActivity(activityInfo.id, subId, 1);
        }

        private void OnCostClick(GameObject go)
        {
            if (activityInfo == null || activityInfo.definition == null)
            {
                return;
            }

            // Checks run in this order: animation still running, activity not open, no wish hero
            // chosen. Each failed check shows a float tip and sends nothing.
            if (_data.iscan)
            {
                UIManager.ShowFloatTips(Defined.LangDefined.GetText("动画正在播放中"));
                return;
            }

            if (App.Activity.ActivityManager.GetActivityOpenState(activityInfo.id) != App.Activity.ActivityOpenState.Activity)
            {
                UIManager.ShowFloatTips(Defined.LangDefined.GetText("活动已过期"));
                return;
            }

            if (_data.subId == 0)
            {
                UIManager.ShowFloatTips(Defined.LangDefined.GetText("请选择心愿英雄"));
                return;
            }

            Defined.AwardInfoDefinition costDef = null;
            // The button is identified by its object name. Any other button that routes here is
            // treated as the ten-pull button, which does not look at the free state.
            if (go.name == "OneButton")
            {
                if (!_data.isFree)
                {
                    if (select == 0)
                    {
                        costDef = _data.GetFirstDef.exCost1;
                        // The extra-cost mode also has a use cap. For example, with useItemTimes
                        // 95 and exCostlimit 100, a single pull (96) is allowed, but a ten pull
                        // (105) is refused before the item count is checked.
                        if (_data.useItemTimes + 1 > _data.GetFirstDef.exCostlimit)
                        {
                            UIManager.ShowFloatTips(Defined.LangDefined.GetText("勾玉剩余次数不足"));
                            return;
                        }

                        if (App.Property.ItemManager.GetItemCount(costDef.id) < costDef.count)
                        {
                            UIManager.ShowFloatTips(Defined.LangDefined.GetText("勾玉不足"));
                            return;
                        }

                        ReqGacha(1, 3);
                    }
                    else if (select == 1)
                    {
                        costDef = _data.GetFirstDef.cost1;
                        if (App.Property.ItemManager.GetItemCount(costDef.id) < costDef.count)
                        {
                            UIManager.ShowFloatTips(Defined.LangDefined.GetText("道具消耗不足"));
                            return;
                        }

                        ReqGacha(1, 0);
                    }
                }
                else
                {
                    // A free single pull skips every cost and limit check and sends code 1.
                    ReqGacha(1, 1);
                }
            }
            else
            {
                if (select == 0)
                {
                    costDef = _data.GetFirstDef.exCost10;
                    if (_data.useItemTimes + 10 > _data.GetFirstDef.exCostlimit)
                    {
                        UIManager.ShowFloatTips(Defined.LangDefined.GetText("勾玉剩余次数不足"));
                        return;
                    }

                    if (App.Property.ItemManager.GetItemCount(costDef.id) < costDef.count)
                    {
                        UIManager.ShowFloatTips(Defined.LangDefined.GetText("勾玉不足"));
                        return;
                    }
                    ReqGacha(10, 3);
                }
                else if (select == 1)
                {
                    costDef = _data.GetFirstDef.cost10;

                    if (App.Property.ItemManager.GetItemCount(costDef.id) < costDef.count)
                    {
                        UIManager.ShowFloatTips(Defined.LangDefined.GetText("道具消耗不足"));
                        return;
                    }

                    ReqGacha(10, 0);
                }
            }
        }

        /// <summary>
        /// The isFree argument is a request code, not a flag. Code 3 (extra-cost mode) sends the
        /// string "2", code 0 (cost mode) sends "1", and code 1 (free) sends null. The pull count
        /// and the fixed value 2 are passed to ReqJoinActivity along with the code and string.
        /// </summary>
        private void ReqGacha(int count, uint isFree = 0)
        {
            // PropertyManager.OpenGet is called and HotPropertyManager.isMerge is set to false
            // before the join request is sent.
            App.Property.PropertyManager.OpenGet();
            Hotfix.HotPropertyManager.isMerge = false;
            string str = null;
            if (isFree == 3)
            {
                str = "2";
            }
            else if (isFree == 0)
            {
                str = "1";
            }
            App.Activity.HotfixActivityManager.ReqJoinActivity(activityInfo.id, isFree, 2, count, str);
        }

        private void OnClickToggle(GameObject go)
        {
            // Compares the clicked object with each toggle's GameObject. The handler is attached
            // only when the toggle group exists, so toggle0 and toggle1 are set whenever this
            // runs.
            if (go == toggle0.gameObject)
            {
                SelectToggle(0);
            }
            else if (go == toggle1.gameObject)
            {
                SelectToggle(1);
            }
        }

        private void SelectToggle(int index)
        {
            // Only 0 and 1 change select. Any other index leaves the mode as it was but still
            // rebuilds the buttons. Toggle visuals are updated only when both toggles exist.
            if (index == 0)
            {
                select = index;
                if (toggle0 != null && toggle1 != null)
                {
                    toggle0.selected = true;
                    toggle1.selected = false;
                }
            }
            else if (index == 1)
            {
                if (toggle0 != null && toggle1 != null)
                {
                    toggle0.selected = false;
                    toggle1.selected = true;
                }
                select = index;
            }
            RefreshBtn();
        }

    }
}
