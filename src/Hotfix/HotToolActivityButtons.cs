/*
 * Drives the activity-button bar of a ToolActivityButtons component. Awake prepares the child
 * buttons and registers the "ActivityButton1" ones in the component's private "_dict". Init hides
 * every registered button and then decides, button by button, which ones to show from activity,
 * level and time state. RefreshGrid lays the grids out again. OnEnable stores the component in the
 * static buttons field and subscribes to activity, user, adventure, time-reset and notify events,
 * and most of those handlers simply rerun buttons.Init(). OnDisable removes the same
 * subscriptions. An "OpenButton" toggle slides the "ActivityButton" panel in and out with tweens.
 * While the panel is collapsed, the red-point tips under it are gathered in notifies so that the
 * toggle's own RedPoint can stand in for them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using wxb;
using Dalnoro.App.Activity;
using Dalnoro.App.Notify;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.App.Version;
using Dalnoro.Enums;
using Dalnoro.Mount;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// Every member is static and each replaced method receives the ToolActivityButtons instance as
    /// its first parameter. Only one instance is tracked at a time: whichever was enabled last owns
    /// buttons, _gridR1 and _openButton.
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(Dalnoro.Module.ToolActivityButtons))]
    class HotToolActivityButtons
    {
        /// <summary>
        /// Set at the start of OnEnable and cleared in OnDisable. Every event handler checks it for
        /// null, so events that arrive while the bar is disabled do nothing.
        /// </summary>
        static Dalnoro.Module.ToolActivityButtons buttons;
       /// <summary>
       /// Filled only by AddNotifies, which runs while the panel is collapsed. It is emptied
       /// whenever the panel opens, when RefreshGrid runs with the panel open, and on disable.
       /// RefreshOpneRed and OnNotifyValueChanged read it.
       /// </summary>
       public static List<Dalnoro.Module.NotifyRoundTip>  notifies = new List<Dalnoro.Module.NotifyRoundTip>();

        /// <summary>
        /// 红点上的右按钮1
        /// </summary>
        static Dalnoro.Mount.RightGrid _gridR1;
        /// <summary>
        /// True means the "ActivityButton" panel is expanded; only OnOpenClick flips it. OnDisable
        /// never resets it, so a collapsed bar comes back collapsed the next time SetOpen applies
        /// the state.
        /// </summary>
        public static bool isOpen = true;
        /// <summary>
        /// Assigned in OnEnable and nulled in OnDisable. Init, SetOpen, AddNotifies and
        /// RefreshOpneRed all skip their collapse handling while it is null, so that handling only
        /// works between enable and disable.
        /// </summary>
        private static Dalnoro.Mount.ToggleButton _openButton;
        /// <summary>
        /// Taken from the HotfixItem panel in Awake. If the cast fails it stays null and Init skips
        /// SetCycleButton.
        /// </summary>
        private static Dalnoro.Module.ToolActivityButtonExtend _extend;

        /// <summary>
        /// Builds the extension panel, runs source.Awake(), and then wraps each ActivityTypeButton
        /// under "ActivityButton1" into the component's "_dict" and hides it, so that only Init
        /// decides later what is visible. It also activates the fixed entries (supply,
        /// three-throne, monster intrusion, the empty slot) and sets the data keys that ClickButton
        /// and RefreshActivity branch on.
        /// </summary>
        [ReplaceFunction]
        public static void Awake(Dalnoro.Module.ToolActivityButtons source)
        {
            //ActivityButton 下的面板
            var extendComp = source.transform.Find("ActivityButton").GetComponent<Dalnoro.Module.HotfixItem>();
            // An existing HotfixItem is reused, so running Awake again does not stack a second
            // component on the same object.
            if (extendComp == null)
            {
                extendComp = source.transform.Find("ActivityButton").AddComponent<Dalnoro.Module.HotfixItem>();
            }
            // The panel is selected by the type's name string, and the result is cast back to
            // ToolActivityButtonExtend on the next line.
            extendComp.InitWithHotfixName(typeof(Dalnoro.Module.ToolActivityButtonExtend).Name);

            _extend = extendComp.panel as Dalnoro.Module.ToolActivityButtonExtend;
            HotActivityManager.SetNotify();

            source.Awake();

            // The same lookup is repeated in OnEnable, because OnDisable sets _gridR1 to null.
            _gridR1 = source.transform.Find("ActivityButton1").GetComponent<Dalnoro.Mount.RightGrid>();
            // The grid container itself is switched on, while the loop below switches each of its
            // children off.
            _gridR1.gameObject.SetActive(true);
            //活动按钮
            Dictionary<string, Dalnoro.Module.ToolActivityButtonsInfo> dict = ClassPrivateTool.GetPrivateField(source, "_dict", null) as Dictionary<string, Dalnoro.Module.ToolActivityButtonsInfo>;
            // A child without an ActivityTypeButton is hidden and never enters the dictionary.
            // Every other child is keyed by its GameObject name. Example: for children A (with the
            // component) and B (without), only "A" is added, and both end up inactive.
            for (int i = 0; i < _gridR1.transform.childCount; i++)
            {
                Transform child = _gridR1.transform.GetChild(i);
                var timeLimitmarking = child.GetComponent<ActivityTypeButton>();
                if (timeLimitmarking == null)
                {
                    child.gameObject.SetActive(false);
                    continue;
                }
                Dalnoro.Module.ToolActivityButtonsInfo info = new Dalnoro.Module.ToolActivityButtonsInfo(timeLimitmarking);
                // The indexer overwrites instead of using Add, so a second Awake or two children
                // with the same name do not throw; the last child processed wins the key.
                dict[child.name] = info;
                child.gameObject.SetActive(false);
            }

            // The supply button is optional. When present it gets an ActivitySupplyButton and a
            // red point of type HotfixSupplyAct through the component's private ShowRedNotify,
            // which is reached by name via reflection, so a renamed method would break this call.
            Transform supplyBtn = source.transform.Find("ActivityButton/ActivitySupplyButton");
            if (supplyBtn != null)
            {
                supplyBtn.gameObject.SetActive(true);
                supplyBtn.AddComponent<Dalnoro.Module.ActivitySupplyButton>();
                ClassPrivateTool.CallPrivateMethod(source, "ShowRedNotify", supplyBtn.gameObject, (int)Dalnoro.Enums.NotifyTypeDefine.HotfixSupplyAct, null, null, null);
            }

            //触发充值

            GameObject paybtn = source.transform.Find("ActivityButton/PayButton").gameObject;
            paybtn.SetActive(false);//暂时关闭触发充值功能

            //三通入口
            source.transform.Find("ActivityButton/ThreeThroneButton").gameObject.SetActive(true);

            //怪物入侵
            GameObject monsterIntrudeBtn = source.transform.Find("ActivityButton1/MonsterIntrudeButton").gameObject;
            monsterIntrudeBtn.SetActive(true);

            // Unlike the supply button above, this uses GetOrAddHotfixItemComponent, so Awake runs
            // repeated for this object do not add a second component.
            monsterIntrudeBtn.transform.GetOrAddHotfixItemComponent<Dalnoro.Module.MonsterIntrudeButton>();


            // The red point is attached to the pay button even though it was just hidden. It uses
            // AddNotify's default offsets of 20 and 22.
            AddNotify((int)Dalnoro.Enums.NotifyTypeDefine.HotfixPayAct, paybtn,false);

            // The "ActivityCardDay" key sends these four buttons into the card-day branches of
            // ClickButton and RefreshActivity. FirstHaohuaButton2 below gets "1", which those same
            // branches also accept.
            source.transform.Find("ActivityButton/CardDayButton").GetComponent<ActivityTypeButton>().data = "ActivityCardDay";
            source.transform.Find("ActivityButton/CardDayButton2").GetComponent<ActivityTypeButton>().data = "ActivityCardDay";
            source.transform.Find("ActivityButton/CardDayButton3").GetComponent<ActivityTypeButton>().data = "ActivityCardDay";
            source.transform.Find("ActivityButton/CardDayButton4").GetComponent<ActivityTypeButton>().data = "ActivityCardDay";
            source.transform.Find("ActivityButton/FirstHaohuaButton2").GetComponent<ActivityTypeButton>().data = "1";

            Transform emptyBtn = source.transform.Find("ActivityButton/EmptyPosition");
            if (emptyBtn != null)
            {
                emptyBtn.gameObject.SetActive(true);
            }
            // A zero scale hides the whole bar while its GameObjects stay active, so scripts,
            // handlers and event subscriptions keep running.
            if (VersionManager.isCloseVip)
            {
                source.transform.localScale = Vector3.zero;
            }
        }

        /// <summary>
        /// Builds a NotifyInfo for go and shows a "NotifyRoundTip" widget keyed by
        /// "ToolActivityButtons" + go.name + the type number. The same button and type therefore
        /// always produce the same key; for example, PayButton gives "ToolActivityButtonsPayButton"
        /// followed by the type's integer value. For HotfixHaohuaAct the widget also receives the
        /// id of a running shop/dayShop activity. If no such activity is running, the method
        /// returns and no widget is shown.
        /// </summary>
        static void AddNotify(int type, GameObject go, bool showCount, int offsetX = 20, int offsetY = 22)
        {
            Dalnoro.App.Notify.NotifyInfo notitfyInfo = new Dalnoro.App.Notify.NotifyInfo();
            notitfyInfo.attachObject = go;
            notitfyInfo.offsetX = offsetX;
            notitfyInfo.offsetY = offsetY;
            notitfyInfo.type = type;
            if (type == (int)Dalnoro.Enums.NotifyTypeDefine.HotfixHaohuaAct)//为了就是判断限时的远程活动在不在时间范围内，否则报红点都报不了
            {
                // Find returns the first activity in list order whose IsShowActivity state is
                // start, or null if there is none.
                var activity = Dalnoro.App.Activity.ActivityManager.GetActivityListByTypeAndSubType("shop", "dayShop", true).Find(x => Dalnoro.App.Activity.ActivityManager.IsShowActivity(x) == TransientState.start);
                if (activity == null)
                {
                    return;
                }
                Dalnoro.App.UI.UIManager.ShowWidget("NotifyRoundTip", "ToolActivityButtons" + go.name + notitfyInfo.type.ToString(), new object[] { activity.id, notitfyInfo }, "c", 0, 0);
            }
            else
            {
                Dalnoro.App.UI.UIManager.ShowWidget("NotifyRoundTip", "ToolActivityButtons" + go.name + notitfyInfo.type.ToString(), notitfyInfo, "c", 0, 0);
            }
        }



        /// <summary>
        /// The order matters. First every button in "_dict" is hidden. Then, if activities are
        /// closed, the method stops there, leaving them all hidden. Otherwise source.Init() runs,
        /// the collapse toggle is handled, and each Set*Btn helper shows or hides its own fixed
        /// button. The grid is refreshed last, so the layout reflects the final visibility.
        /// </summary>
        [ReplaceFunction]
        public static void Init(Dalnoro.Module.ToolActivityButtons source)
        {
            Dictionary<string, Dalnoro.Module.ToolActivityButtonsInfo> dict = ClassPrivateTool.GetPrivateField(source, "_dict", null) as Dictionary<string, Dalnoro.Module.ToolActivityButtonsInfo>;
            if (dict != null && dict.Count > 0)
            {
                foreach (KeyValuePair<string, Dalnoro.Module.ToolActivityButtonsInfo> item in dict)
                {
                    item.Value.button.gameObject.SetActive(false);
                }
            }
            if (IosArraignment.IsCloseVip)//关闭活动，其实还是会加载无用脚本
            {
                return;
            }
            source.Init();

            // Before the first OnEnable, or after OnDisable, _openButton is null and the collapse
            // state is left untouched.
            if (_openButton != null)
            {
                if (HotToolBar.IsFight)
                {
                    _openButton.gameObject.SetActive(false);
                    var activityButton = source.transform.Find("ActivityButton");
                    if (activityButton != null)
                    {
                        // In a fight the panel is moved 10000 units along x instead of being
                        // deactivated. A later Init outside a fight calls SetOpen, which resets
                        // the panel's tweens for the current isOpen value.
                        activityButton.localPosition = new Vector3(10000, 0, 0);
                    }
                }
                else
                {
                    _openButton.gameObject.SetActive(true);
                    // SetOpen places the panel without animating it and rebuilds notifies to match
                    // isOpen.
                    SetOpen(source);
                }
            }

            // Each Set*Btn call below reads its own activity or manager state and touches only its
            // own button, so their order only affects which lookups run first.
            SetHeroModelBtnState(source);
            SetHeroModelNewBtnState(source);

            SetActivitySupplyBtn(source);
            SetFirstPayBtn(source);  //首充按钮需要屏蔽一下
            SetDailyPayBtn(source);
            SetSevenDayBtn(source);
            SetLoginDayBtn(source);
            SetThreeThroneBtn(source);
            SetSixThroneBtn(source);
            SetMonsterIntrudeBtn(source);//增加一个怪物入侵
            SetGearBtn(source);

            if (_extend != null)
            {
                _extend.SetCycleButton();
            }

            source.RefreshGrid();
            source.RefreshGrid();
        }

        //<<<<--某些情况会提前UI界面，其下面的红点会为能选中，故再刷新一次
        [ReplaceFunction]
        public static void RefreshGrid(Dalnoro.Module.ToolActivityButtons source)
        {
            // After the component's own grid refresh, the right-hand grid is repositioned if it is
            // set (it is null after OnDisable). Then notifies is resynchronised with the collapse
            // state: rebuilt while collapsed, emptied while open.
            source.RefreshGrid();
            if (_gridR1 != null)
            {
                _gridR1.Reposition();
            }

            //伸缩区域的红点按钮需要加入统一管理下
            if (!isOpen)
            {
                AddNotifies(source);
            }
            else
            {
                notifies.Clear();
            }
        }

        /// <summary>
        /// Returns without touching the list when the toggle is missing or hidden, as it is in a
        /// fight, so the previous contents remain. Otherwise the list is rebuilt from direct
        /// children of "ActivityButton" that are active and have a "RedPoint" child, taking the
        /// first NotifyRoundTip found under it. Example: three active buttons, two of which carry a
        /// tip, give two entries.
        /// </summary>
        private static void AddNotifies(Module.ToolActivityButtons source)
        {
            if (_openButton == null || !_openButton.gameObject.activeSelf)
            {
                return;
            }

            notifies.Clear();
            Transform scrollPanel = source.transform.Find("ActivityButton");

            for (int i = 0; i < scrollPanel.childCount; i++)
            {
                Transform button = scrollPanel.GetChild(i);
                if (button.gameObject.activeSelf)
                {
                    Transform redPoint = button.Find("RedPoint");
                    if (redPoint != null)
                    {
                        // Unity's GetComponentInChildren without includeInactive only finds
                        // components on active objects, so a tip whose object is inactive is not
                        // collected.
                        Module.NotifyRoundTip notify = redPoint.GetComponentInChildren<Module.NotifyRoundTip>();
                        if (notify != null)
                        {
                            notifies.Add(notify);
                        }
                    }
                }
            }
        }
        //--设置三通按钮-ok---
        private static void SetThreeThroneBtn(Dalnoro.Module.ToolActivityButtons dict)
        {
            // The button is hidden once the server local time reaches
            // HotProjectDefined.Throne_showEndTime (the comparison is >=, so the exact end instant
            // already hides it) or when AllServerManager.VerifyServerStartTime(false) fails.
            // Otherwise it is shown.
            GameObject btn = dict.transform.Find("ActivityButton/ThreeThroneButton").gameObject;

            if (btn != null)
            {
                DateTime freeendtime = HotProjectDefined.Throne_showEndTime;
                if (TimeManager.GetServerLocalDateTime() >= freeendtime || !Dalnoro.App.ThroneNew.ThroneNewManager.AllServerManager.VerifyServerStartTime(false))
                {
                    btn.gameObject.SetActive(false);
                    return;
                }
                btn.gameObject.SetActive(true);
            }
        }

        private static void SetSixThroneBtn(Dalnoro.Module.ToolActivityButtons dict)
        {
            // Uses the same rule as SetThreeThroneBtn, but takes the end time and the server-start
            // check from SixThroneManager.
            GameObject btn = dict.transform.Find("ActivityButton/SixThroneButton").gameObject;
            if (btn != null)
            {
                DateTime freeendtime = Dalnoro.App.ThroneNew.ThroneNewManager.SixThroneManager._showEndTime;
                if (TimeManager.GetServerLocalDateTime() >= freeendtime || !Dalnoro.App.ThroneNew.ThroneNewManager.SixThroneManager.VerifyServerStartTime(false) )
                {
                    btn.gameObject.SetActive(false);
                    return;
                }
                btn.gameObject.SetActive(true);
            }
        }
        
        //--设置怪物入侵活动按钮-ok---
        /// <summary>
        /// 设置怪物入侵活动按钮
        /// </summary>
        /// <param name="source"></param>
        private static void SetMonsterIntrudeBtn(Dalnoro.Module.ToolActivityButtons source)
        {
            // All three conditions must hold: the function's level gate,
            // MonsterIntrudeManager.IsOpen(), and not being in a fight. OnClickMonsterIntro checks
            // the first two again, passing true instead of false to LevelOpenVerify.IsOpen.
            GameObject btn = source.transform.Find("ActivityButton1/MonsterIntrudeButton").gameObject;

            if (Dalnoro.App.User.LevelOpenVerify.IsOpen(Dalnoro.Enums.FuncFixedId.MonsterIntrude, false)
            && Dalnoro.App.MonsterIntrude.MonsterIntrudeManager.IsOpen() && !HotToolBar.IsFight)
            {
                btn.SetActive(true);
            }
            else
            {
                btn.SetActive(false);
            }
        }
        //--设置u配件按钮-ok---
        /// <summary>
        /// 设置配件按钮
        /// </summary>
        /// <param name="source"></param>
        private static void SetGearBtn(Dalnoro.Module.ToolActivityButtons source)
        {
            // Shown when GearManager.IsOpen() is true and no fight is running. Each time it is
            // shown, the GearButton panel is re-initialised with GearManager.GetNowLevelDef().
            // TimeResetListener also calls this at the Zero reset without running a full Init.
            GameObject btn = source.transform.Find("ActivityButton1/GearButton").gameObject;

            if (Dalnoro.App.Gear.GearManager.IsOpen() && !HotToolBar.IsFight)
            {
                btn.SetActive(true);
                var gearBtn = btn.GetComponent<Dalnoro.Module.HotfixItem>();
                // The HotfixItem is added and bound to GearButton only on first use. An existing
                // HotfixItem is assumed to carry a GearButton panel already, because the cast
                // below is dereferenced without a null check.
                if(gearBtn==null)
                {
                    gearBtn = btn.AddComponent<Dalnoro.Module.HotfixItem>();
                    gearBtn.InitWithHotfixName(typeof(Dalnoro.Module.GearButton).Name);
                }
                    
                (gearBtn.panel as Dalnoro.Module.GearButton).Init(Dalnoro.App.Gear.GearManager.GetNowLevelDef());
            }
            else
            {
                btn.SetActive(false);
            }
        }

        //--登录签到新服---
        /// <summary>
        /// 设置每个天登录签到按钮-ok
        /// </summary>
        /// <param name="source"></param>
        private static void SetLoginDayBtn(Dalnoro.Module.ToolActivityButtons source)
        {
            // Shown only when the loginDay/subOut activity exists, is in the start state, and at
            // least one child reward is not yet fully claimed. Example: with seven children all
            // claimed, haveAnyUnGetChild stays false and the button is hidden.
            ActivityInfo info = ActivityManager.GetActivityInfoByteTypeAndSubType("loginDay", Enums.HotfixActivityType.subOut, true);
            GameObject btn = source.transform.Find("ActivityButton/LoginDay2Button").gameObject;


            if (info != null)
            {
                if (ActivityManager.IsShowActivity(info) == TransientState.start)
                {
                    bool haveAnyUnGetChild = false;

                    for (int i = 0; i < info.definition.childList.Count; i++)
                    {
                        if (ActivityManager.IsGetAwardOver(info.definition.childList[i]) == false)
                        {
                            haveAnyUnGetChild = true;
                            break;
                        }
                    }
                    btn.SetActive(haveAnyUnGetChild);
                }
                else
                {
                    btn.SetActive(false);
                }
            }
            else
            {
                btn.SetActive(false);
            }
        }

        [ReplaceFunction]
        private static void OnEnable(Dalnoro.Module.ToolActivityButtons source)
        {
            // Stored before anything else, so handlers fired during the subscriptions below
            // already see the component.
            buttons = source;

            source.OnEnable();

            _gridR1 = source.transform.Find("ActivityButton1").GetComponent<Dalnoro.Mount.RightGrid>();

            // The hero-model slots are named "ActivityHeroModelButton0" up to MaxHandleNumber - 1.
            // Removing the handler before adding it keeps exactly one subscription per slot across
            // repeated enables.
            for (int i = 0; i < ActivityPeripheryHandler.MaxHandleNumber; i++)
            {
                GameObject go = source.transform.Find("ActivityButton/ActivityHeroModelButton" + i).gameObject;
                if (go != null)
                {
                    UIEventListener.Get(go).onClick -= OnClickHeroModelBtn;
                    UIEventListener.Get(go).onClick += OnClickHeroModelBtn;
                }
            }

            Module.ActivitySupplyButton supply = source.transform.Find("ActivityButton/ActivitySupplyButton").GetComponent<Module.ActivitySupplyButton>();

            // A new delegate bound to the component's method named "Init" is created here.
            // OnDisable builds an equal one (same target and method), which lets its -= remove
            // this subscription.
            Action supplyInit = ClassPrivateTool.GetDelegate(typeof(Action), "Init", source.GetType(), source) as Action;
            supply.OnActivityClearEvent += supplyInit;
            // These subscriptions use plain +=. They stay balanced only because OnDisable removes
            // each one, so every handler added here needs a matching removal there.
            ActivityManager.OnActivityStateChange += OnActivityStateChange;
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
            ActivityManager.OnGetActivityListInfo += OnGetActivityListInfo;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            HotfixActivityManager.activityPeripheryHandler.OnShowConditionComplete += OnHeroModelComplete;

            UserManager.OnLevelUpgrade += OnLevelUpgrade;
            UserManager.OnVipLevelChanged += OnVipLevelChanged;
            Dalnoro.App.Duplicate.DuplicateManager.adventureHandler.OnAdventureFinish += OnAdventureFinish;
            Dalnoro.App.Duplicate.DuplicateManager.adventureHandler.OnAdventureSwpet += OnAdventureSwpet;



            Transform paybtn = source.transform.Find("ActivityButton/PayButton");
            if (paybtn != null)
            {
                UIEventListener.Get(paybtn.gameObject).onClick += OnPayClick;
            }

            Transform threeThroneBtn = source.transform.Find("ActivityButton/ThreeThroneButton");
            if (threeThroneBtn != null)
            {
                UIEventListener.Get(threeThroneBtn.gameObject).onClick += OnClickThreeThorne;
            }

            Transform sixThroneBtn = source.transform.Find("ActivityButton/SixThroneButton");
            if (sixThroneBtn != null)
            {
                UIEventListener.Get(sixThroneBtn.gameObject).onClick += OnClickSixThreeThorne;
            }

            Transform monsterIntrudeBtn = source.transform.Find("ActivityButton1/MonsterIntrudeButton");
            if (monsterIntrudeBtn != null)
            {
                UIEventListener.Get(monsterIntrudeBtn.gameObject).onClick += OnClickMonsterIntro;
            }

            Transform GearBtn = source.transform.Find("ActivityButton1/GearButton");
            if (GearBtn != null)
            {
                UIEventListener.Get(GearBtn.gameObject).onClick += OnGearClick;
            }

            var heroModelBtn = source.transform.Find("ActivityButton/ActivityHeroModelNewButton");
            if (heroModelBtn != null)
            {
                UIEventListener.Get(heroModelBtn.gameObject).onClick += OnActivityHeroModelNewClick;
            }

            // _openButton is set only here, so Init's collapse handling starts working from the
            // first enable onward.
            _openButton = source.transform.Find("OpenButton").GetComponent<ToggleButton>();
            UIEventListener.Get(_openButton.gameObject).onClick += OnOpenClick;

            SetHeroModelNewBtnState(source);
            SetHeroModelBtnState(source);
            // Removing the listener before adding it keeps a single time-reset listener even if
            // OnEnable runs twice without OnDisable in between.
            TimeManager.RemoveTimeResetListener(TimeResetListener);
            TimeManager.AddTimeResetListener(TimeResetListener);
            NotifyManager.OnNotifyValueChanged += OnNotifyValueChanged;
        }

        /// <summary>
        /// Applies the current isOpen without animation. The panel's tweens jump to their start
        /// when expanded or to their end when collapsed, matching where OnOpenClick's animations
        /// finish. Then notifies and the toggle's red point are brought in line. Nothing happens
        /// while the toggle is hidden.
        /// </summary>
        private static void SetOpen(Module.ToolActivityButtons button)
        {
            if (_openButton == null)
            {
                return;
            }
            _openButton.selected = isOpen;
            Transform buttonBoard = button.transform.Find("ActivityButton");
            if (buttonBoard != null && _openButton.gameObject.activeSelf)
            {
                TweenAlpha buttonAlpha = buttonBoard.GetComponent<TweenAlpha>();
                TweenPosition buttonPosition = buttonBoard.GetComponent<TweenPosition>();
                if (isOpen)
                {
                    if (buttonAlpha != null)
                    {
                        buttonAlpha.ResetToStart();
                    }
                    if (buttonPosition != null)
                    {
                        buttonPosition.ResetToStart();
                    }
                    notifies.Clear();
                }
                else
                {
                    if (buttonAlpha != null)
                    {
                        buttonAlpha.ResetToEnd();
                    }
                    if (buttonPosition != null)
                    {
                        buttonPosition.ResetToEnd();
                    }
                    AddNotifies(button);
                }

                RefreshOpneRed();
            }
        }

        /// <summary>
        /// Mirrors OnEnable. _gridR1 is cleared first so that RefreshGrid skips Reposition, and the
        /// click and event handlers added there are removed. buttons is set to null, which turns
        /// the event handlers into no-ops. _openButton is looked up again only to remove
        /// OnOpenClick, and is then nulled. isOpen is left as it is.
        /// </summary>
        [ReplaceFunction]
        static void OnDisable(Module.ToolActivityButtons source)
        {
            _gridR1 = null;

            for (int i = 0; i < ActivityPeripheryHandler.MaxHandleNumber; i++)
            {
                GameObject go = source.transform.Find("ActivityButton/ActivityHeroModelButton" + i).gameObject;
                if (go != null)
                {
                    UIEventListener.Get(go).onClick -= OnClickHeroModelBtn;
                }
            }

            source.OnDisable();

            Module.ActivitySupplyButton supply = source.transform.Find("ActivityButton/ActivitySupplyButton").GetComponent<Module.ActivitySupplyButton>();
            // Delegate equality compares target and method, so this freshly built delegate matches
            // the one added in OnEnable and -= removes it.
            Action supplyInit = ClassPrivateTool.GetDelegate(typeof(Action), "Init", source.GetType(), source) as Action;
            supply.OnActivityClearEvent -= supplyInit;
            ActivityManager.OnActivityStateChange -= OnActivityStateChange;
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
            ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            UserManager.OnLevelUpgrade -= OnLevelUpgrade;
            UserManager.OnVipLevelChanged -= OnVipLevelChanged;
            Dalnoro.App.Duplicate.DuplicateManager.adventureHandler.OnAdventureFinish -= OnAdventureFinish;
            Dalnoro.App.Duplicate.DuplicateManager.adventureHandler.OnAdventureSwpet -= OnAdventureSwpet;
            HotfixActivityManager.activityPeripheryHandler.OnShowConditionComplete -= OnHeroModelComplete;
            buttons = null;



            Transform paybtn = source.transform.Find("ActivityButton/PayButton");
            if (paybtn != null)
            {
                UIEventListener.Get(paybtn.gameObject).onClick -= OnPayClick;
            }

            Transform threeThroneBtn = source.transform.Find("ActivityButton/ThreeThroneButton");
            if (threeThroneBtn != null)
            {
                UIEventListener.Get(threeThroneBtn.gameObject).onClick -= OnClickThreeThorne;
            }
            Transform sixThroneBtn = source.transform.Find("ActivityButton/SixThroneButton");
            if (sixThroneBtn != null)
            {
                UIEventListener.Get(sixThroneBtn.gameObject).onClick -= OnClickSixThreeThorne;
            }

            Transform monsterIntrudeBtn = source.transform.Find("ActivityButton1/MonsterIntrudeButton");
            if (monsterIntrudeBtn != null)
            {
                UIEventListener.Get(monsterIntrudeBtn.gameObject).onClick -= OnClickMonsterIntro;
            }

            Transform GearBtn = source.transform.Find("ActivityButton1/GearButton");
            if (GearBtn != null)
            {
                UIEventListener.Get(GearBtn.gameObject).onClick -= OnGearClick;
            }

            var heroModelBtn = source.transform.Find("ActivityButton/ActivityHeroModelNewButton");
            if (heroModelBtn != null)
            {
                UIEventListener.Get(heroModelBtn.gameObject).onClick -= OnActivityHeroModelNewClick;
            }

            _openButton = source.transform.Find("OpenButton").GetComponent<ToggleButton>();
            UIEventListener.Get(_openButton.gameObject).onClick -= OnOpenClick;
            _openButton = null;

            notifies.Clear();
            TimeManager.RemoveTimeResetListener(TimeResetListener);
            NotifyManager.OnNotifyValueChanged -= OnNotifyValueChanged;
            notifies.Clear();
        }

        /// <summary>
        /// Acts only while the panel is collapsed and the toggle is visible. The toggle's red point
        /// is re-evaluated when any collected tip has the changed type; the id argument plays no
        /// part in the match. Example: tips of types 5 and 8 collected, a change to type 8
        /// refreshes, a change to type 3 does nothing.
        /// </summary>
        private static void OnNotifyValueChanged(int type, object id)
        {
            if (isOpen == false && _openButton != null && _openButton.gameObject.activeSelf)
            {
                for (int i = 0; i < notifies.Count; i++)
                {
                    if (notifies[i].type == type)
                    {
                        RefreshOpneRed();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 刷新收起按钮红点
        /// </summary>
        private static void RefreshOpneRed()
        {
            // Shows the toggle's "RedPoint" when at least one collected tip is active in the
            // hierarchy and has a NotifyManager count above zero for its own type and id.
            // Otherwise it hides it. While the panel is open, notifies is empty, so this always
            // hides the red point.
            if (_openButton == null)
            {
                return;
            }

            Transform openRedPoint = _openButton.transform.Find("RedPoint");
            if (openRedPoint == null)
            {
                return;
            }
            if (notifies.Count > 0)
            {
                for (int i = 0; i < notifies.Count; i++)
                {
                    Module.NotifyRoundTip notify = notifies[i];
                    if (notify.gameObject.activeInHierarchy
                    && NotifyManager.GetCount(notify.type, notify.id) > 0)
                    {
                        openRedPoint.gameObject.SetActive(true);
                        return;
                    }
                }
            }
            openRedPoint.gameObject.SetActive(false);
        }

        /// <summary>
        /// Flips isOpen and animates the panel. Opening jumps the tweens to their end and plays
        /// them in reverse back to the start. Collapsing first gathers the red-point tips, then
        /// plays the tweens forward from the start. Either way the toggle's red point is recomputed
        /// afterwards.
        /// </summary>
        private static void OnOpenClick(GameObject go)
        {
            // While the bar is disabled the click is ignored and isOpen does not change.
            if (buttons == null)
            {
                return;
            }
            isOpen = !isOpen;
            _openButton.selected = isOpen;

            Transform buttonBoard = buttons.transform.Find("ActivityButton");
            if (buttonBoard != null)
            {
                TweenAlpha buttonAlpha = buttonBoard.GetComponent<TweenAlpha>();
                TweenPosition buttonPosition = buttonBoard.GetComponent<TweenPosition>();
                if (isOpen)
                {
                    //伸开
                    if (buttonAlpha != null)
                    {
                        buttonAlpha.ResetToEnd();
                        buttonAlpha.PlayReverse();
                    }
                    if (buttonPosition != null)
                    {
                        buttonPosition.ResetToEnd();
                        buttonPosition.PlayReverse();
                    }
                    notifies.Clear();
                }
                else
                {
                    //收起
                    AddNotifies(buttons);

                    if (buttonAlpha != null)
                    {
                        buttonAlpha.ResetToStart();
                        buttonAlpha.PlayForward();
                    }
                    if (buttonPosition != null)
                    {
                        buttonPosition.ResetToStart();
                        buttonPosition.PlayForward();
                    }
                }
                RefreshOpneRed();
            }
        }
        /// <summary>
        /// Only the Zero reset type is handled, and only while the bar's GameObject is active. Just
        /// the gear button is re-evaluated before the grid is laid out again; a full Init does not
        /// run.
        /// </summary>
        static void TimeResetListener(TimeResetType obj)
        {
            if (obj == TimeResetType.Zero)
            {
                if (buttons != null && buttons.gameObject.activeSelf)
                {
                    SetGearBtn(buttons);
                    buttons.RefreshGrid();
                }
            }
        }

        private static void OnGearClick(GameObject go)
        {


            // Passing true re-runs the gear check at click time. If it fails, no panel opens from
            // here.
            if (Dalnoro.App.Gear.GearManager.IsOpen(true))
            {
                UIManager.ShowModule(Dalnoro.Enums.HotfixUIModuleName.GearMainPanel);
            }
           
        }
        private static void OnClickMonsterIntro(GameObject go)
        {
            // Both conditions are checked again at click time, because the button's visibility was
            // decided at the last Init.
            if (Dalnoro.App.MonsterIntrude.MonsterIntrudeManager.IsOpen() && Dalnoro.App.User.LevelOpenVerify.IsOpen(Dalnoro.Enums.FuncFixedId.MonsterIntrude, true))
            {
                UIManager.ShowModule(Dalnoro.Enums.HotfixUIModuleName.MonsterIntrudePanel);
            }
        }

        private static void OnClickThreeThorne(GameObject go)
        {          
            // The three-throne entry rechecks the level gate and the all-server start time before
            // opening.
            if (Dalnoro.App.User.LevelOpenVerify.IsOpen(Dalnoro.Enums.FuncFixedId.ThreeThrone, true) && Dalnoro.App.ThroneNew.ThroneNewManager.AllServerManager.VerifyServerStartTime(true))
            {
                Dalnoro.App.ThroneNew.ThroneNewHelper.TryOpenThreeThroneAllModule(true);
            }          
        }

        private static void OnClickSixThreeThorne(GameObject go)
        {
            // Only the level gate is checked here before TryOpenSixThroneAllModule is called.
            if (Dalnoro.App.User.LevelOpenVerify.IsOpen(Dalnoro.Enums.FuncFixedId.SixThrone, true))
            {
                Dalnoro.App.ThroneNew.ThroneNewHelper.TryOpenSixThroneAllModule(true);
            }
        }

        private static void OnLevelUpgrade(uint oldLevel, uint newLevel)
        {
            // Like the other event handlers below, this returns while activities are closed, and
            // otherwise rebuilds every button through buttons.Init() if the bar is enabled.
            if (IosArraignment.IsCloseVip)//关闭活动，其实还是会加载无用脚本
            {
                return;
            }

            if (buttons != null)
            {
                buttons.Init();
            }
        }


        private static void OnVipLevelChanged(byte level)
        {
            if (IosArraignment.IsCloseVip)//关闭活动，其实还是会加载无用脚本
            {
                return;
            }
            if (buttons != null)
            {
                buttons.Init();
            }
        }

        private static void OnAdventureFinish(Dalnoro.App.Duplicate.BattleResultInfo info)
        {
            if (IosArraignment.IsCloseVip)//关闭活动，其实还是会加载无用脚本
            {
                return;
            }
            if (buttons != null)
            {
                buttons.Init();
            }
        }

        private static void OnAdventureSwpet(Dalnoro.App.Duplicate.DuplicateAutoPlayInfo info)
        {
            if (IosArraignment.IsCloseVip)//关闭活动，其实还是会加载无用脚本
            {
                return;
            }
            if (buttons != null)
            {
                buttons.Init();
            }
        }

        private static void OnPayClick(GameObject go)
        {
            // Opens "ActivityPanel" on the first fundLevel activity the manager returns. A null or
            // empty list leaves the click without effect.
            List<ActivityInfo> fundLevelActivities = ActivityManager.GetActivityListByType("fundLevel", true);
            if (fundLevelActivities != null && fundLevelActivities.Count > 0)
            {
                UIManager.ShowModule("ActivityPanel", fundLevelActivities[0]);
            }
        }

        /// <summary>
        /// Shown only when at least one supply entry has an open sub-id. buttonList collects the
        /// item for the first open sub-id of each entry, and only its count decides visibility.
        /// Example: entries with open ids [], [4, 7] and [] give one item, so the button is shown
        /// and Init() is called on it.
        /// </summary>
        private static void SetActivitySupplyBtn(Dalnoro.Module.ToolActivityButtons source)
        {
            if (IosArraignment.IsCloseVip)
            {
                return;
            }

            Module.ActivitySupplyButton btn = source.transform.Find("ActivityButton/ActivitySupplyButton").GetComponent<Module.ActivitySupplyButton>();
            if (btn != null)
            {
                List<ActivitySupplyData> dataList = ActivityManager.activitySupplyHandler.dataList;
                List<ActivitySupplyDataItem> buttonList = new List<ActivitySupplyDataItem>();
                if (dataList == null || dataList.Count <= 0)
                {
                    btn.gameObject.SetActive(false);
                    return;
                }
                else
                {
                    for (int i = 0; i < dataList.Count; i++)
                    {
                        List<uint> openItems = dataList[i].GetOpenSubIds();
                        if (openItems.Count > 0)
                        {
                            buttonList.Add(dataList[i].GetDataItem(openItems[0]));
                        }
                    }
                }

                if (buttonList.Count <= 0)
                {
                    btn.gameObject.SetActive(false);
                    return;
                }

                btn.gameObject.SetActive(true);
                btn.Init();
            }
        }

        private static void SetFirstPayBtn(Dalnoro.Module.ToolActivityButtons source)
        {
            if (IosArraignment.IsCloseVip)
            {
                return;
            }

            // This button lives under "ActivityButton1", unlike most buttons here, which sit under
            // "ActivityButton".
            GameObject btn = source.transform.Find("ActivityButton1/FirstPayButton").gameObject;

            ActivityInfo info = ActivityManager.GetActivityInfoByteTypeAndSubType("payPrize", "firstPay", true);

            // Shown only for a payPrize/firstPay activity in the start state that still has at
            // least one child whose reward is not fully claimed; any other case hides the button.
            if (info == null)
            {
                btn.gameObject.SetActive(false);
                return;
            }

            var state = ActivityManager.IsShowActivity(info);

            if (state == TransientState.start)
            {
                bool haveAnyUnGetChild = false;

                for (int i = 0; i < info.definition.childList.Count; i++)
                {
                    if (ActivityManager.IsGetAwardOver(info.definition.childList[i] as Defined.ActivityPayPrizeDefinition) == false)
                    {
                        haveAnyUnGetChild = true;
                        break;
                    }
                }

                btn.gameObject.SetActive(haveAnyUnGetChild);
            }
            else
            {
                btn.gameObject.SetActive(false);
            }
        }

        private static void SetDailyPayBtn(Dalnoro.Module.ToolActivityButtons source)
        {
            if (IosArraignment.IsCloseVip)
            {
                return;
            }

            GameObject btn = source.transform.Find("ActivityButton/DailyPayButton").gameObject;

            // Follows the same pattern as SetFirstPayBtn, but for the DailyPay activity type and
            // with children cast to ActivityDailyPayDefinition.
            ActivityInfo info = ActivityManager.GetActivityInfoByteType(Enums.HotfixActivityType.DailyPay, true);

            if (info == null)
            {
                btn.gameObject.SetActive(false);
                return;
            }

            var state = ActivityManager.IsShowActivity(info);

            if (state == TransientState.start)
            {
                bool haveAnyUnGetChild = false;

                for (int i = 0; i < info.definition.childList.Count; i++)
                {
                    if (ActivityManager.IsGetAwardOver(info.definition.childList[i] as Defined.ActivityDailyPayDefinition) == false)
                    {
                        haveAnyUnGetChild = true;
                        break;
                    }
                }

                btn.gameObject.SetActive(haveAnyUnGetChild);
            }
            else
            {
                btn.gameObject.SetActive(false);
            }
        }

        private static void SetSevenDayBtn(Dalnoro.Module.ToolActivityButtons source)
        {
            if (IosArraignment.IsCloseVip)
            {
                return;
            }

            GameObject btn = source.transform.Find("ActivityButton/ActivitySevenDayButton").gameObject;
            // The old seven-day button is hidden when its activity is missing. It is also hidden
            // when a new seven-day activity exists and the account was created after that
            // activity's startDt; otherwise it needs the start state and an unclaimed child.
            // Example: an account created after the new activity started sees only the new button.
            ActivityInfo info = ActivityManager.GetActivityInfoByteTypeAndSubType("loginDay", Dalnoro.Enums.HotfixActivityType.subSevenOld, true);
            if (info == null)
            {
                btn.gameObject.SetActive(false);
            }
            else
            {
                ActivityInfo newinfo = ActivityManager.GetActivityInfoByteTypeAndSubType("loginDay", Dalnoro.Enums.HotfixActivityType.subSevenNew, false);
                if( newinfo != null&&UserManager.createdTime > newinfo.definition.startDt)
                {
                    btn.gameObject.SetActive(false);
                }
                else
                {
                    var state = ActivityManager.IsShowActivity(info);
                    if (state == TransientState.start)
                    {
                        bool haveAnyUnGetChild = false;
                        for (int i = 0; i < info.definition.childList.Count; i++)
                        {
                            if (ActivityManager.IsGetAwardOver(info.definition.childList[i]) == false)
                            {
                                haveAnyUnGetChild = true;
                                break;
                            }
                        }
                        btn.gameObject.SetActive(haveAnyUnGetChild);
                    }
                    else
                    {
                        btn.gameObject.SetActive(false);
                    }
                }
                              
            }


            // The new seven-day button is decided independently of the old one, so the early
            // return below only ends this second part.
            GameObject btn2 = source.transform.Find("ActivityButton/ActivitySevenDayNewButton").gameObject;

            ActivityInfo info2 = ActivityManager.GetActivityInfoByteTypeAndSubType("loginDay", Dalnoro.Enums.HotfixActivityType.subSevenNew, true);

            if (info2 == null)
            {
                btn2.gameObject.SetActive(false);
                return;
            }

            var state2 = ActivityManager.IsShowActivity(info2);

            if (state2 == TransientState.start)
            {
                bool haveAnyUnGetChild = false;

                for (int i = 0; i < info2.definition.childList.Count; i++)
                {
                    if (ActivityManager.IsGetAwardOver(info2.definition.childList[i]) == false)
                    {
                        haveAnyUnGetChild = true;
                        break;
                    }
                }

                btn2.gameObject.SetActive(haveAnyUnGetChild);
            }
            else
            {
                btn2.gameObject.SetActive(false);
            }
        }

        static void OnActivityStateChange()
        {
            if (IosArraignment.IsCloseVip)
            {
                return;
            }
            if (buttons != null)
            {
                buttons.Init();
            }
        }

        static void OnServicePushActivityChange(uint id, bool flag)
        {
            if (IosArraignment.IsCloseVip)
            {
                return;
            }
            if (buttons != null)
            {
                buttons.Init();
            }
        }

        private static void OnGetActivityListInfo()
        {
            if (IosArraignment.IsCloseVip)
            {
                return;
            }
            if (buttons != null)
            {
                buttons.Init();
            }
        }

        private static void OnGetActivityAwardEvent(uint id, uint subid, string type)
        {
            if (IosArraignment.IsCloseVip)
            {
                return;
            }
            if (buttons != null)
            {
                buttons.Init();
            }
        }

        /// <summary>
        /// Routes clicks by the button's data key. The two carnival keys open their fixed panels.
        /// "ActivityCardDay", "tour", "1" and "crazyGacha" open the activity's own panelName while
        /// it is in the Activity open state, and otherwise show a one-second float tip with the
        /// localized text. A null activityInfo makes those four keys do nothing. Any other key goes
        /// to Btn.ClickButton.
        /// </summary>
        [ReplaceFunction]
        static void ClickButton(Dalnoro.Module.ToolActivityButtons Btn, Dalnoro.Module.ToolActivityButtonsInfo info)
        {
            if (info.button.data == "ActivityCarnival")
            {
                UIManager.ShowModule("ActivityCarnivalMainPanel", info.activityInfo);
            }
            else if (info.button.data == "ActivityCarnivalSingle")
            {
                UIManager.ShowModule("ActivityCarnivalSinglePanel", info.activityInfo);
            }
            else if (info.button.data == "ActivityCardDay" || info.button.data == "tour"
            || info.button.data == "1")
            {
                if (info.activityInfo != null)
                {
                    if (ActivityManager.GetActivityOpenState(info.activityInfo) == ActivityOpenState.Activity)
                    {
                        // A definition with an empty panelName opens nothing, even while the
                        // activity is running.
                        if (string.IsNullOrEmpty(info.activityInfo.definition.panelName) == false)
                        {
                            UIManager.ShowModule(info.activityInfo.definition.panelName, info.activityInfo);
                        }
                    }
                    else
                    {
                        UIManager.ShowFloatTips(Dalnoro.Defined.LangDefined.GetText("活动已结束"), 1f);
                    }
                }
            }
            else if (info.button.data == "crazyGacha")
            {
                if (info.activityInfo != null)
                {
                    if (ActivityManager.GetActivityOpenState(info.activityInfo) == ActivityOpenState.Activity)
                    {
                        if (string.IsNullOrEmpty(info.activityInfo.definition.panelName) == false)
                        {
                            UIManager.ShowModule(info.activityInfo.definition.panelName, info.activityInfo);
                        }
                    }
                    else
                    {
                        UIManager.ShowFloatTips(Dalnoro.Defined.LangDefined.GetText("活动已结束"), 1f);
                    }
                }
            }
            else
            {
                Btn.ClickButton(info);
            }
        }

        //--刷新3个换格子的按钮-ok
        /// <summary>
        /// 3个换格子的按钮
        /// </summary>
        [ReplaceFunction]
        static void RefreshActivity(Dalnoro.Module.ToolActivityButtons btn, Dalnoro.Module.ToolActivityButtonsInfo info)
        {
            // All branches form one if/else-if chain, so a button keyed "ActivityCarnival" does
            // not fall into the final else and never goes through the base RefreshActivity.
            if (info.button.data == "ActivityCarnival")
            {
                // Carnival buttons look up the activity by the button's type with subType "Main"
                // (or "Single" in the next branch). If that activity is missing or outside the
                // start range, the method returns without touching the button, which keeps
                // whatever visibility Init gave it.
                ActivityInfo activityInfo = ActivityManager.GetActivityInfoByteTypeAndSubType(info.button.type,
                  "Main", true);
                if (activityInfo == null || HotActivityManager.HotfixNotNarrowActivityOpenRange(activityInfo.definition) != TransientState.start)
                {
                    return;
                }
                info.Init(activityInfo);
                info.button.gameObject.SetActive(true);
            }
            else if (info.button.data == "ActivityCarnivalSingle")
            {
                ActivityInfo activityInfo = ActivityManager.GetActivityInfoByteTypeAndSubType(info.button.type,
                  "Single", true);
                if (activityInfo == null || HotActivityManager.HotfixNotNarrowActivityOpenRange(activityInfo.definition) != TransientState.start)
                {
                    return;
                }
                info.Init(activityInfo);
                info.button.gameObject.SetActive(true);
            }
            else if (info.button.data == "ActivtyCentre")
            {
                if (ActivityManager.list == null)
                    return;

                // The centre button shows only activities in the Activity open state and the start
                // range whose centerFlag appears in the capture list. If none match, the branch
                // ends without changing the button's visibility.
                byte[] list = Enums.CenterType.GetList(Enums.CenterType.capture);

                if (list == null || list.Length == 0)
                    return;

                List<byte> arr = new List<byte>(list);

                List<ActivityInfo> activitys = new List<ActivityInfo>();

                for (int i = 0; i < ActivityManager.list.Count; i++)
                {
                    ActivityInfo _info = ActivityManager.list[i];
                    if (_info.definition != null && ActivityManager.GetActivityOpenState(_info) == ActivityOpenState.Activity && arr.Contains((byte)_info.definition.centerFlag) && HotActivityManager.HotfixNotNarrowActivityOpenRange(_info.definition) == TransientState.start)
                        activitys.Add(_info);
                }
                if (activitys.Count > 0)
                {
                    info.button.gameObject.SetActive(true);
                    // The centre button gets a HotfixActCmd red point every time it is found to
                    // have matching activities.
                    AddNotify((int)Enums.NotifyTypeDefine.HotfixActCmd, info.button.gameObject, false);
                    return;
                }
            }
            else if (info.button.data == "ActivityCardDay" || info.button.data == "tour"
            || info.button.data == "1")
            {
                List<ActivityInfo> activityinfo = null;
                // Without a subType the lookup is by type alone. The list is then sorted with
                // ActivityCardDayMainPanel.ActivitySort, and the first activity in the start state
                // is bound to the button. If none is found, the button is hidden.
                if (string.IsNullOrEmpty(info.button.subType))
                {
                    activityinfo = ActivityManager.GetActivityListByType(info.button.type, true);
                }
                else
                {
                    activityinfo = ActivityManager.GetActivityListByTypeAndSubType(info.button.type, info.button.subType, true);
                }
                if (activityinfo != null)
                {
                    bool isFind = false;
                    activityinfo.Sort(Dalnoro.Module.ActivityCardDayMainPanel.ActivitySort);
                    for (int i = 0; i < activityinfo.Count; i++)
                    {
                        if (ActivityManager.IsShowActivity(activityinfo[i]) == TransientState.start)
                        {
                            info.button.gameObject.SetActive(true);
                            info.Init(activityinfo[i]);
                            isFind = true;
                            return;
                        }
                    }
                    if (isFind == false)
                    {
                        info.button.gameObject.SetActive(false);
                        return;
                    }
                }
                else
                {
                    info.button.gameObject.SetActive(false);
                    return;
                }
            }
            else if (info.button.data == "crazyGacha")
            {
                // The first activity of the button's type in the start state, in list order, is
                // bound to the button. If there is none, the button is hidden.
                ActivityInfo activityinfo =
                    ActivityManager.GetActivityListByType(info.button.type, true).Find(p => ActivityManager.IsShowActivity(p) == TransientState.start);
                if (activityinfo == null)
                {
                    info.button.gameObject.SetActive(false);
                    return;
                }
                info.Init(activityinfo);
                info.button.gameObject.SetActive(true);
            }
            else
            {
                btn.RefreshActivity(info);
            }
        }

        /// <summary>
        /// Opens "ActivityHeroModelMainPanel" with the icon's list. When any new hero models are
        /// currently showing, the icon is re-initialised with them first, so the list it passes is
        /// current; otherwise the icon's existing list is passed as is.
        /// </summary>
        private static void OnActivityHeroModelNewClick(GameObject gameObject)
        {
            Dalnoro.Module.HotfixItem hotfixItem = gameObject.GetComponent<Dalnoro.Module.HotfixItem>();
            if (hotfixItem != null)
            {
                Module.ActivityHeroModelNewIcon icon = hotfixItem.panel as Module.ActivityHeroModelNewIcon;
                if (icon != null)
                {
                    var heroModels = GetNewHeroModel();
                    if (heroModels.Count > 0)
                    {
                        icon.Init(heroModels);
                        UIManager.ShowModule("ActivityHeroModelMainPanel", icon.list);
                    }
                    else
                    {
                        UIManager.ShowModule("ActivityHeroModelMainPanel", icon.list);
                    }

                }
            }
        }

        /// <summary>
        /// 英雄皮肤按钮显示
        /// </summary>
        /// <param name="source"></param>
        public static void SetHeroModelNewBtnState(Dalnoro.Module.ToolActivityButtons source)
        {
            // Shown only when at least one new hero model has needShow set and at least one has
            // hasGet false; these need not be the same entry. Example: A (needShow, already got)
            // and B (not needShow, not got) together still show the button. The HotfixItem is
            // bound to ActivityHeroModelNewIcon only on first use.
            Transform btn = source.transform.Find("ActivityButton/ActivityHeroModelNewButton");
            if (btn != null)
            {
                btn.gameObject.SetActive(true);
                var hotfixComponent = btn.GetComponent<Dalnoro.Module.HotfixItem>();
                if (hotfixComponent == null)
                {
                    hotfixComponent = btn.AddComponent<Dalnoro.Module.HotfixItem>();
                    hotfixComponent.InitWithHotfixName(typeof(Dalnoro.Module.ActivityHeroModelNewIcon).Name);
                }
                Module.ActivityHeroModelNewIcon icon = hotfixComponent.panel as Module.ActivityHeroModelNewIcon;
                if (icon != null)
                {
                    var heroModels = GetNewHeroModel();
                    if (heroModels.Find(p => p.needShow) != null)
                    {
                        if (heroModels.Find(p => p.hasGet == false) != null)
                        {
                            icon.Init(heroModels);
                            return;
                        }
                    }
                    btn.gameObject.SetActive(false);
                }
                else
                {
                    btn.gameObject.SetActive(false);
                }
            }
        }

        private static List<Dalnoro.App.Activity.ActivityHeroModelData> GetNewHeroModel()
        {
            // Keeps the HeroModel/"new" activities that are in the start state and drops any for
            // which GetActivityByInfo returns null. The method returns a new list, which is empty
            // when nothing qualifies.
            List<ActivityInfo> infos = ActivityManager.GetActivityListByTypeAndSubType(Enums.HotfixActivityType.HeroModel, "new", true);
            List<Dalnoro.App.Activity.ActivityHeroModelData> heroModels = new List<Dalnoro.App.Activity.ActivityHeroModelData>();
            for (int i = 0; i < infos.Count; i++)
            {
                if (ActivityManager.IsShowActivity(infos[i]) == TransientState.start)
                {
                    Dalnoro.App.Activity.ActivityHeroModelData activityHeroModelData = HotfixActivityManager.activityPeripheryHandler.GetActivityByInfo(infos[i]);
                    if (activityHeroModelData != null)
                    {
                        heroModels.Add(activityHeroModelData);
                    }
                }
            }
            return heroModels;
        }

        public static void SetHeroModelBtnState(Dalnoro.Module.ToolActivityButtons source)
        {
            // Slot i shows showList[i] while i is below the list's count, and every later slot is
            // hidden. Example: if MaxHandleNumber were 3 and two entries came back, slots 0 and 1
            // would show and slot 2 would be hidden. A slot whose panel is not an
            // ActivityHeroModelIcon is hidden too.
            List<Dalnoro.App.Activity.ActivityHeroModelData> showList = HotfixActivityManager.activityPeripheryHandler.GetShowActivityList(ActivityPeripheryHandler.MaxHandleNumber);

            for (int i = 0; i < ActivityPeripheryHandler.MaxHandleNumber; i++)
            {
                GameObject btn = source.transform.Find("ActivityButton/ActivityHeroModelButton" + i).gameObject;
                if (btn != null)
                {
                    btn.SetActive(true);

                    Dalnoro.Module.HotfixItem hotfixItem = btn.GetComponent<Dalnoro.Module.HotfixItem>();
                    if (hotfixItem == null)
                    {
                        hotfixItem = btn.AddComponent<Dalnoro.Module.HotfixItem>();
                        // The panel is chosen by the literal name "ActivityHeroModelIcon" and is
                        // cast to ActivityHeroModelIcon below.
                        hotfixItem.InitWithHotfixName("ActivityHeroModelIcon");
                    }
                    Module.ActivityHeroModelIcon icon = hotfixItem.panel as Module.ActivityHeroModelIcon;
                    if (icon != null)
                    {
                        if (i < showList.Count)
                        {
                            icon.Init(showList[i]);
                        }
                        else
                        {
                            btn.SetActive(false);
                        }
                    }
                    else
                    {
                        btn.SetActive(false);
                    }
                }
            }
        }

        public static void OnClickHeroModelBtn(GameObject gameObject)
        {
            // Opens "SendPerimeterpanel" with the activityInfo of the data bound to the clicked
            // slot's icon. Slots without a HotfixItem or without an icon panel do nothing.
            Dalnoro.Module.HotfixItem hotfixItem = gameObject.GetComponent<Dalnoro.Module.HotfixItem>();
            if (hotfixItem != null)
            {
                Module.ActivityHeroModelIcon icon = hotfixItem.panel as Module.ActivityHeroModelIcon;
                if (icon != null)
                {
                    UIManager.ShowModule("SendPerimeterpanel", icon.ActivityData.activityInfo);
                }
            }
        }

        public static void OnHeroModelComplete()
        {
            // Subscribed to OnShowConditionComplete in OnEnable. It rebuilds all buttons while the
            // bar is enabled and, unlike the other event handlers, does not check whether
            // activities are closed.
            if (buttons != null)
            {
                buttons.Init();
            }
        }
    }
}
