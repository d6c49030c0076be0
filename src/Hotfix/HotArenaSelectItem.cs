/*
 * Drives one arena mode entry in the arena selection list: it sets the entry's lock, gray,
 * description, red-dot and countdown state, decides what a click does, and supplies the countdown
 * text. Awake attaches a HotfixItem that hosts an ArenaSelectItemExtend, and Init passes the type
 * value on to that extension. RefreshUI reads the item's private fields by reflection, calls a
 * delegate for the item's RefreshTIme once, and registers it with Tick so the countdown keeps
 * updating. RefreshTIme then routes to one of three OnUpdateTime helpers by type. The top arena
 * click starts a one-second coroutine kept in the static lockCor, which all items share and which
 * OnDisable stops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using wxb;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// Replaces Dalnoro.Module.ArenaSelectItem at runtime. Team arena, top arena and hero path are
    /// handled here, and every other mode falls back to the original handler held in the matching
    /// __Hotfix_ field.
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(Dalnoro.Module.ArenaSelectItem))]
    class HotArenaSelectItem
    {
        /// <summary>
        /// Awake and OnDisable always call their original, and Init does so when the item is
        /// active; RefreshUI, OnItemClick and RefreshTIme call it only for types not handled in
        /// this class.
        /// </summary>
        private static wxb.Hotfix __Hotfix_Awake;
        private static wxb.Hotfix __Hotfix_Init;
        private static wxb.Hotfix __Hotfix_RefreshUI;
        private static wxb.Hotfix __Hotfix_OnItemClick;
        private static wxb.Hotfix __Hotfix_RefreshTIme;
        private static wxb.Hotfix __Hotfix_OnDisable;

        [ReplaceFunction]
        private static void Awake(Dalnoro.Module.ArenaSelectItem item)
        {
            // The original Awake runs first. An existing HotfixItem is reused, so repeated Awake
            // calls never add a second one.
            __Hotfix_Awake.Invoke(item);
            var hotfixItem = item.transform.GetComponent<Dalnoro.Module.HotfixItem>();
            if (hotfixItem == null)
            {
                hotfixItem = item.transform.AddComponent<Dalnoro.Module.HotfixItem>();
            }
            hotfixItem.InitWithHotfixName(typeof(Dalnoro.Module.ArenaSelectItemExtend).Name);
        }
        [ReplaceFunction]
        public static void Init(Dalnoro.Module.ArenaSelectItem item, int v)
        {
            // An inactive item returns before the original Init runs, so neither the item nor its
            // extension receives the new type value.
            if (!item.gameObject.activeSelf)
            {
                return;
            }
            __Hotfix_Init.Invoke(item, v);
            var hotfixItem = item.transform.GetComponent<Dalnoro.Module.HotfixItem>();
            // v is narrowed to byte, the same width RefreshUI reads back from _typeFlag. The
            // extension is updated only when the HotfixItem's panel really is an
            // ArenaSelectItemExtend.
            if (hotfixItem != null && hotfixItem.panel is Dalnoro.Module.ArenaSelectItemExtend)
            {
                (hotfixItem.panel as Dalnoro.Module.ArenaSelectItemExtend).typeFlag = (byte)v;
                (hotfixItem.panel as Dalnoro.Module.ArenaSelectItemExtend).Init();
            }
        }
        [ReplaceFunction]
        private static void RefreshUI(Dalnoro.Module.ArenaSelectItem item)
        {
            var type = (byte)item.GetPrivateField("_typeFlag");
            var lockObj = item.GetPrivateField("_lock") as GameObject;
            var tex = item.GetPrivateField("_tex") as Dalnoro.App.UI.PreviewLoad;
            var desLabel = item.GetPrivateField("_desLabel") as UILabel;
            var timeLabel = item.GetPrivateField("_timeLabel") as UILabel;
            // A delegate bound to this item's RefreshTIme. It is used both for an immediate call
            // and for Tick registration, so the countdown label shows a value at once instead of
            // after the first tick.
            var refreshTimeFunc = ClassPrivateTool.GetDelegate(typeof(Action), "RefreshTIme", item.GetType(), item) as Action;

            if (type == HotArenaSelectFlag.HeroPath)
            {
                // Hero path: an unlocked entry shows the countdown and description text. A locked
                // one turns gray and shows the preview text from FuncOpenTipsDefined, and the
                // label is left unchanged when no definition exists.
                ShowRedNotify(item.gameObject, (int)NotifyType.OnOpenHeroPathTip);
                if (Dalnoro.App.User.LevelOpenVerify.IsOpen(Dalnoro.Enums.FuncFixedId.HeroPath, false))
                {
                    lockObj.SetActive(false);
                    tex.SetGray(false);
                    timeLabel.gameObject.SetActive(true);
                    refreshTimeFunc();
                    Qingame.Utils.Tick.AddSecondsInvoke(refreshTimeFunc);
                    desLabel.text = Dalnoro.Defined.TextDefined.GetInstance().GetText("HeroPathDes");
                }
                else
                {
                    timeLabel.gameObject.SetActive(false);
                    lockObj.SetActive(true);
                    tex.SetGray(true);
                    var define = Dalnoro.Defined.FuncOpenTipsDefined.GetInstance().GetDefinition((uint)Dalnoro.Enums.FuncFixedId.HeroPath);
                    if (define != null)
                        desLabel.text = define.preViewDes;
                }
            }
            else if (type == HotArenaSelectFlag.TopArena)
            {
                ShowRedNotify(item.gameObject, (int)NotifyType.OnOpenTopArenaTip);
                item.transform.Find("Effect").gameObject.SetActive(false);
                timeLabel.gameObject.SetActive(false);
                // Any Tick registration equal to this delegate is removed before a branch below
                // may register it again. The team arena and hero path branches do not remove it
                // first.
                Qingame.Utils.Tick.RemoveSecondsInvoke(refreshTimeFunc);

                // The entry counts as open when the top arena handler reports step 2 or the level
                // gate is passed. For example, step 2 with the level gate still closed takes this
                // branch.
                if (Dalnoro.App.Arena.HotfixArenaManager.topArenaHandler.GetCurStep() == 2 || Dalnoro.App.User.LevelOpenVerify.IsOpen(Dalnoro.Enums.FuncFixedId.TopArena, false))
                {
                    desLabel.text = Dalnoro.Defined.TextDefined.GetInstance().GetText("TopArenaDes");
                    timeLabel.gameObject.SetActive(true);
                    refreshTimeFunc();
                    Qingame.Utils.Tick.AddSecondsInvoke(refreshTimeFunc);
                    // Once the entry is open, IsOpenExtend decides the lock. When it is true, the
                    // icon is in color and the lock shows only while IsEnterCurSeason is false.
                    // When it is false, the entry is locked and gray while the countdown still
                    // runs.
                    if (Dalnoro.App.Arena.HotfixArenaManager.topArenaHandler.IsOpenExtend(false))
                    {
                        var isEnter = Dalnoro.App.Arena.HotfixArenaManager.topArenaHandler.IsEnterCurSeason();
                        lockObj.SetActive(!isEnter);
                        tex.SetGray(false);
                    }
                    else
                    {
                        lockObj.SetActive(true);
                        tex.SetGray(true);
                    }
                }
                else
                {
                    // When the entry is not open and IsShowOpenTime is true, it still shows the
                    // description and countdown on a locked gray entry. Otherwise it falls back to
                    // the preview text.
                    if (Dalnoro.App.Arena.HotfixArenaManager.topArenaHandler.IsShowOpenTime())
                    {
                        desLabel.text = Dalnoro.Defined.TextDefined.GetInstance().GetText("TopArenaDes");
                        timeLabel.gameObject.SetActive(true);
                        refreshTimeFunc();
                        Qingame.Utils.Tick.AddSecondsInvoke(refreshTimeFunc);
                        lockObj.SetActive(true);
                        tex.SetGray(true);
                    }
                    else
                    {
                        lockObj.SetActive(true);
                        tex.SetGray(true);

                        var define = Dalnoro.Defined.FuncOpenTipsDefined.GetInstance().GetDefinition((uint)Dalnoro.Enums.FuncFixedId.TopArena);
                        if (define != null)
                            desLabel.text = define.preViewDes;
                    }
                }
            }
            else if (type == Dalnoro.Module.ArenaSelectFlag.TeamArena)
            {
                // Team arena follows the hero path pattern with its own notify type, text key and
                // FuncFixedId, but its locked branch leaves the time label's active state as it
                // is.
                ShowRedNotify(item.gameObject, (int)NotifyType.OnNewTeamArenaPanel);
                if (Dalnoro.App.User.LevelOpenVerify.IsOpen(Dalnoro.Enums.FuncFixedId.TeamArena, false))
                {
                    lockObj.SetActive(false);
                    tex.SetGray(false);
                    timeLabel.gameObject.SetActive(true);
                    refreshTimeFunc();
                    Qingame.Utils.Tick.AddSecondsInvoke(refreshTimeFunc);
                    desLabel.text = Dalnoro.Defined.TextDefined.GetInstance().GetText("TeamArenaPanelDes");
                }
                else
                {
                    lockObj.SetActive(true);
                    tex.SetGray(true);
                    var define = Dalnoro.Defined.FuncOpenTipsDefined.GetInstance().GetDefinition((uint)Dalnoro.Enums.FuncFixedId.TeamArena);
                    if (define != null)
                        desLabel.text = define.preViewDes;
                }
            }
            else
            {
                // Every other type goes to the original RefreshUI. Only 3v3 arena gets its red-dot
                // widget added here first.
                if (type == Dalnoro.Module.ArenaSelectFlag.Arena3v3)
                {
                    ShowRedNotify(item.gameObject, (int)NotifyType.OnNew3v3ArenaPanel);
                }
                __Hotfix_RefreshUI.Invoke(item);
            }
        }
        [ReplaceFunction]
        private static void OnItemClick(Dalnoro.Module.ArenaSelectItem item, GameObject go)
        {
            // The click handling splits on the same type value as RefreshUI, and types not matched
            // here go to the original OnItemClick.
            var type = (byte)item.GetPrivateField("_typeFlag");
            if (type == Dalnoro.Module.ArenaSelectFlag.TeamArena)
            {
                if (Dalnoro.App.Arena.HotfixArenaManager.newTeamArenaHandler.IsOpen(true))
                {
                    // During game time, a full team opens the main panel only when it has signed
                    // up; otherwise a tip is shown. A player without a team, or a leader whose
                    // team is not full, is offered the team panel, and other members get a tip
                    // based on sign-up state.
                    var isGaming = Dalnoro.App.Arena.HotfixArenaManager.newTeamArenaHandler.IsGameTime();
                    var isFull = Dalnoro.App.FriendTeam.FriendTeamManager.IsFull();
                    if (isGaming)
                    {
                        if (isFull)
                        {
                            if (Dalnoro.App.Arena.HotfixArenaManager.newTeamArenaHandler.IsSigned())
                            {
                                Dalnoro.App.UI.UIManager.ShowModule(Enums.HotfixUIModuleName.NewTeamArenaMainPanel);
                            }
                            else
                            {
                                Dalnoro.App.UI.UIManager.ShowFloatTips(Dalnoro.Defined.LangDefined.GetText("未报名不能进入"), 1);
                            }
                        }
                        else
                        {
                            if (!Dalnoro.App.FriendTeam.FriendTeamManager.HasTeam())
                            {
                                HotfixOpenTeamPanel(Dalnoro.Defined.LangDefined.GetText("未加入小队,是否前往创建/加入小队"));
                            }
                            else
                            {
                                if (Dalnoro.App.FriendTeam.FriendTeamManager.IsLeader(Dalnoro.App.User.UserManager.roleId))
                                {
                                    HotfixOpenTeamPanel(Dalnoro.Defined.LangDefined.GetText("小队成员未满,是否前往招募成员"));
                                }
                                else
                                {
                                    if (Dalnoro.App.Arena.HotfixArenaManager.newTeamArenaHandler.IsSigned())
                                    {
                                        Dalnoro.App.UI.UIManager.ShowFloatTips(Dalnoro.Defined.LangDefined.GetText("小队成员未满"), 1);
                                    }
                                    else
                                    {
                                        Dalnoro.App.UI.UIManager.ShowFloatTips(Dalnoro.Defined.LangDefined.GetText("未报名不能进入"), 1);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // During sign-up time, a player without a team or a leader of a team that
                        // is not full is offered the team panel. A leader of a full team gets a
                        // tip based on sign-up state, and other members get a tip. Outside both
                        // game time and sign-up time the click does nothing.
                        var isSignTime = Dalnoro.App.Arena.HotfixArenaManager.newTeamArenaHandler.IsSignTime();
                        if (isSignTime)
                        {
                            if (!Dalnoro.App.FriendTeam.FriendTeamManager.HasTeam())
                            {
                                HotfixOpenTeamPanel(Dalnoro.Defined.LangDefined.GetText("未加入小队,是否前往创建/加入小队"));
                            }
                            else
                            {
                                if (Dalnoro.App.FriendTeam.FriendTeamManager.IsLeader(Dalnoro.App.User.UserManager.roleId))
                                {
                                    if (!isFull)
                                    {
                                        HotfixOpenTeamPanel(Dalnoro.Defined.LangDefined.GetText("小队成员未满,是否前往招募成员"));
                                    }
                                    else
                                    {
                                        if (Dalnoro.App.Arena.HotfixArenaManager.newTeamArenaHandler.IsSigned())
                                        {
                                            Dalnoro.App.UI.UIManager.ShowFloatTips(Dalnoro.Defined.LangDefined.GetText("比赛未开始"), 1);
                                        }
                                        else
                                        {
                                            Dalnoro.App.UI.UIManager.ShowFloatTips(Dalnoro.Defined.LangDefined.GetText("请先报名"), 1);
                                        }
                                    }
                                }
                                else
                                {
                                    Dalnoro.App.UI.UIManager.ShowFloatTips(Dalnoro.Defined.LangDefined.GetText("只有队长才能报名"), 1);
                                }
                            }
                        }
                    }
                }
            }
            else if (type == HotArenaSelectFlag.TopArena)
            {
                // Top arena: when the mode is open and the player has already entered this season,
                // the panel opens and ChangeRedNotifyStatus is dispatched with 0.
                if (Dalnoro.App.Arena.HotfixArenaManager.topArenaHandler.IsOpenExtend(true))
                {
                    if (Dalnoro.App.Arena.HotfixArenaManager.topArenaHandler.IsEnterCurSeason())
                    {
                        Dalnoro.App.UI.UIManager.ShowModule(Enums.HotfixUIModuleName.TopArenaPanel);
                        Dalnoro.App.Notify.NotifyManager.DispatchNotify(Dalnoro.App.Notify.NotifyName.ChangeRedNotifyStatus, 0);
                    }
                    else
                    {
                        (item.GetPrivateField("_lock") as GameObject).SetActive(false);
                        // First entry this season: with the lock hidden, the Effect animator is
                        // shown and LockCor opens the enter-animation panel after one second. The
                        // coroutine is kept in lockCor so OnDisable can stop it.
                        var effect = item.transform.Find("Effect").GetComponent<Animator>();
                        effect.gameObject.SetActive(true);
                        lockCor = Qingame.Utils.Tick.StartCoroutineInvoke(LockCor(item, effect));
                    }
                }
                else
                {
                    // When the mode is not open, a tip appears only if IsShowOpenTime is true, and
                    // IsOpenWeek picks which of two text keys is looked up. Otherwise the click
                    // does nothing.
                    if (Dalnoro.App.Arena.HotfixArenaManager.topArenaHandler.IsShowOpenTime())
                    {
                        string info = "";
                        if (Dalnoro.App.Arena.HotfixArenaManager.topArenaHandler.IsOpenWeek())
                        {
                            info = "已错过本轮武道巅峰报名时间";
                        }
                        else
                        {
                            info = "当前为休赛期";
                        }

                        Dalnoro.App.UI.UIManager.ShowFloatTips(Dalnoro.Defined.LangDefined.GetText(info), 1);
                    }
                }
            }
            else if (type == HotArenaSelectFlag.HeroPath)
            {
                if (Dalnoro.App.User.LevelOpenVerify.IsOpen(Dalnoro.Enums.FuncFixedId.HeroPath, true))
                {
                    // Hero path needs a saved Hero_Path formation. Without one, confirming the
                    // alert opens FightSettingPanel2 with isSaveMode false.
                    if (Dalnoro.App.Fight.FightManager.formationHandler.HasFormation(Dalnoro.App.Fight.FormationType.Hero_Path))
                    {
                        Dalnoro.App.UI.UIManager.ShowModule("HeroPathMainPanel");
                    }
                    else
                    {
                        Dalnoro.App.UI.UIManager.ShowAlert("DefaultConfirmAlertPanel", Dalnoro.Defined.LangDefined.GetText("请先设置出战阵容"), (param) =>
                        {
                            Dalnoro.App.Fight.FightParam fightParam = new Dalnoro.App.Fight.FightParam(Dalnoro.App.Fight.FormationType.Hero_Path);
                            fightParam.isSaveMode = false;
                            fightParam.goCallBack = (p) =>
                            {
                                // Removing the handler before adding it keeps at most one
                                // subscription of this static handler, even if goCallBack fires
                                // more than once.
                                Dalnoro.App.HeroPathManager.OnRequestInfo -= HeroPathManager_OnRequestInfo;
                                Dalnoro.App.HeroPathManager.OnRequestInfo += HeroPathManager_OnRequestInfo;
                            };
                            Dalnoro.App.UI.UIManager.ShowModule("FightSettingPanel2", fightParam);
                        }, null, null, null, null, null, null);
                    }
                }
            }
            else
            {
                __Hotfix_OnItemClick.Invoke(item, go);
            }
        }

        /// <summary>
        /// Runs once per subscription: it unsubscribes itself first, then swaps the fight settings
        /// panel for the hero path main panel.
        /// </summary>
        private static void HeroPathManager_OnRequestInfo()
        {
            Dalnoro.App.HeroPathManager.OnRequestInfo -= HeroPathManager_OnRequestInfo;
            Dalnoro.App.UI.UIManager.HideModule("FightSettingPanel2", true);
            Dalnoro.App.UI.UIManager.ShowModule("HeroPathMainPanel");
        }

        /// <summary>
        /// Shows a confirm alert with the given text, and only confirming opens the friend team
        /// panel.
        /// </summary>
        private static void HotfixOpenTeamPanel(string str)
        {
            Dalnoro.App.UI.UIManager.ShowAlert("DefaultConfirmAlertPanel", str, (param) =>
            {
                Dalnoro.App.UI.UIManager.ShowModule(Enums.HotfixUIModuleName.FriendTeamPanel);
            }, null, null, null, null, null, null);
        }

        [ReplaceFunction]
        private static void RefreshTIme(Dalnoro.Module.ArenaSelectItem item)
        {
            // Chooses the countdown helper by the same type value as RefreshUI, and other types
            // use the original RefreshTIme.
            var type = (byte)item.GetPrivateField("_typeFlag");
            if (type == HotArenaSelectFlag.TopArena)
            {
                OnUpdateTime4(item);
            }
            else if (type == Dalnoro.Module.ArenaSelectFlag.TeamArena)
            {
                OnUpdateTime(item);
            }
            else if (type == HotArenaSelectFlag.HeroPath)
            {
                OnUpdateTime5(item);
            }
            else
            {
                __Hotfix_RefreshTIme.Invoke(item);
            }
        }

        /// <summary>
        /// Gives the seconds left until the hero path end time, truncated toward zero by the long
        /// cast. For example, 90.7 s left gives 90, and an end time in the past gives a negative
        /// number.
        /// </summary>
        private static void OnUpdateTime5(Dalnoro.Module.ArenaSelectItem item)
        {
            var endTime = Dalnoro.App.HeroPathManager.GetEndTime();
            var t = endTime - Dalnoro.App.TimeDate.TimeManager.GetServerLocalDateTime();

            item.OnUpdateTime3("结束时间:", (long)t.TotalSeconds);

        }

        [ReplaceFunction]
        private static void OnDisable(Dalnoro.Module.ArenaSelectItem item)
        {
            // The original OnDisable runs first. For top arena, a pending LockCor is stopped and
            // the Effect object is hidden, so a disabled entry is not left mid-animation.
            __Hotfix_OnDisable.Invoke(item);
            var type = (byte)item.GetPrivateField("_typeFlag");
            if (type == HotArenaSelectFlag.TopArena)
            {
                if (lockCor != null)
                {
                    Qingame.Utils.Tick.StopCoroutineInvoke(lockCor);
                }
                item.transform.Find("Effect").GetComponent<Animator>().gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Top arena countdown: when IsShowOpenTime is true, it counts to nextMatchStartTime.
        /// Otherwise it counts to curMathceEndTime while the match runs and to nextMatchStartTime
        /// once now reaches that end. For example, an end at 20:00 with now at 19:58:30 gives 90
        /// seconds, and at exactly 20:00 it switches to the next start.
        /// </summary>
        private static void OnUpdateTime4(Dalnoro.Module.ArenaSelectItem item)
        {
            var curTime = Dalnoro.App.TimeDate.TimeManager.GetServerLocalDateTime();
            if (Dalnoro.App.Arena.HotfixArenaManager.topArenaHandler.IsShowOpenTime())
            {
                var t = Dalnoro.App.Arena.HotfixArenaManager.topArenaHandler.nextMatchStartTime - curTime;
                item.OnUpdateTime3("下轮开始时间:", (long)t.TotalSeconds);
            }
            else
            {
                if (curTime >= Dalnoro.App.Arena.HotfixArenaManager.topArenaHandler.curMathceEndTime)
                {
                    var t = Dalnoro.App.Arena.HotfixArenaManager.topArenaHandler.nextMatchStartTime - curTime;
                    item.OnUpdateTime3("下轮开始时间:", (long)t.TotalSeconds);
                }
                else
                {
                    var t = Dalnoro.App.Arena.HotfixArenaManager.topArenaHandler.curMathceEndTime - curTime;
                    item.OnUpdateTime3("比赛剩余时间:", (long)t.TotalSeconds);
                }
            }
        }

        /// <summary>
        /// Team arena countdown: when IsOpen2 is false, it counts to nextStartTime. When it is
        /// true, it counts to endTime up to and including the end moment, showing 0 then, and to
        /// nextStartTime after it.
        /// </summary>
        private static void OnUpdateTime(Dalnoro.Module.ArenaSelectItem item)
        {
            var curTime = Dalnoro.App.TimeDate.TimeManager.GetServerLocalDateTime();
            var nextStart = Dalnoro.App.Arena.HotfixArenaManager.newTeamArenaHandler.nextStartTime;
            var endTime = Dalnoro.App.Arena.HotfixArenaManager.newTeamArenaHandler.endTime;
            if (!Dalnoro.App.Arena.HotfixArenaManager.newTeamArenaHandler.IsOpen2())
            {
                var t = nextStart - curTime;
                item.OnUpdateTime3("下轮开始时间:", (long)t.TotalSeconds);
            }
            else
            {
                if (curTime <= endTime)
                {
                    var t = endTime - curTime;
                    item.OnUpdateTime3("比赛剩余时间:", (long)t.TotalSeconds);
                }
                else
                {
                    var t = nextStart - curTime;
                    item.OnUpdateTime3("下轮开始时间:", (long)t.TotalSeconds);
                }
            }
        }

        /// <summary>
        /// Static, so one slot is shared by every item, holding the latest coroutine started from a
        /// top arena click.
        /// </summary>
        private static Coroutine lockCor = null;

        /// <summary>
        /// Builds a NotifyInfo anchored to target with the given offsets and shows the widget under
        /// the id "ArenaSelectPanel" followed by the numeric type, so each notify type gets its own
        /// id.
        /// </summary>
        private static void ShowRedNotify(GameObject target, int type, string typeName = "NotifyRoundTip", int posX = 80, int posY = 20, int addOrder = 0)
        {
            Dalnoro.App.Notify.NotifyInfo notifyInfo = new Dalnoro.App.Notify.NotifyInfo();
            notifyInfo.attachObject = target;
            notifyInfo.offsetX = posX;
            notifyInfo.offsetY = posY;
            notifyInfo.type = type;
            notifyInfo.addOrder = addOrder;
            Dalnoro.App.UI.UIManager.ShowWidget(typeName, "ArenaSelectPanel" + notifyInfo.type, notifyInfo, "c", 0, 0);
        }



        /// <summary>
        /// Waits one second of scaled time, then hides the effect. It then dispatches
        /// ChangeRedNotifyStatus with 0, as the direct entry path does, and opens the top arena
        /// enter-animation panel.
        /// </summary>
        private static IEnumerator LockCor(Dalnoro.Module.ArenaSelectItem item, Animator animator)
        {
            yield return new WaitForSeconds(1f);
            animator.gameObject.SetActive(false);
            Dalnoro.App.Notify.NotifyManager.DispatchNotify(Dalnoro.App.Notify.NotifyName.ChangeRedNotifyStatus, 0);
            Dalnoro.App.UI.UIManager.ShowModule(Enums.HotfixUIModuleName.TopArenaEnterAnimPanel);
        }
    }
}
