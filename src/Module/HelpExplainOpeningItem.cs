/*
 * Drives one row in a list of timed game functions. Given a function-open tip definition, it
 * decides whether the row has a countdown to show, keeps that countdown current, and routes the Go
 * button to the function's panel. Init checks the level gate and calls RefreshTime, which branches
 * on the definition id, reads the seconds left from that function's manager and writes them
 * through UpdateTime. A true result registers SecondsInvoke on the one-second tick, so the label
 * is recomputed every second. OnGotoClick branches on the same ids and checks availability again
 * before it opens a module or shows a tip. Unity lifecycle methods add and remove the tick and
 * click subscriptions, and the hero path click also subscribes for a short time to a manager event
 * to finish its flow.
 */
using System;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.Hotfix;
using Dalnoro.Defined;
using Dalnoro.App.UI;
using Qingame.Utils;
using Dalnoro.App.TimeDate;
using Dalnoro.Enums;
using Dalnoro.App.Notify;
using Dalnoro.App.Fight;
using Dalnoro.App.User;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Shop;
using Dalnoro.App.Arena;
using Dalnoro.App.Activity;
using Dalnoro.App.Pet;
using Dalnoro.App.HeroPathPVE;
using Dalnoro.App.AncientWars;
using Dalnoro.App.Property;
using Dalnoro.App.DeadlyTrain;
using Dalnoro.App.FairArena;
using Dalnoro.App.Gear;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.MonsterIntrude;
using Dalnoro.App.ThroneNew;

namespace Dalnoro.Module
{
    public class HelpExplainOpeningItem : IGameHotFixItemInterface
    {
        /// <summary>
        /// Icon loader that Awake adds to the Icon child. Init points it at the definition's icon
        /// id under the Icon/Guide path.
        /// </summary>
        private IconLoad _icon;
        private UILabel _nameLabel;
        private UILabel _timeLabel;
        private GameObject _gotoButton;

        /// <summary>
        /// Definition for this row, set by Init. Every tick, click and event handler reads its id,
        /// so Init must run before any of them or _def is null.
        /// </summary>
        private FuncOpenTipsDefinition _def;

        /// <summary>
        /// Finds the four children by fixed names. The names must match the row prefab, and these
        /// fields must be filled before Init writes the labels.
        /// </summary>
        public override void Awake()
        {
            _icon = transform.Find("Icon").AddComponent<IconLoad>();
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _gotoButton = transform.Find("GoToButton").gameObject;
        }

        /// <summary>
        /// Returns whether the row should be shown. A function that is closed by its level gate
        /// returns false at once, without touching the tick or the labels. An open function that
        /// RefreshTime finds outside a running period also returns false and drops any tick that an
        /// earlier Init registered.
        /// </summary>
        public bool Init(FuncOpenTipsDefinition def)
        {
            _def = def;
            if (!LevelOpenVerify.IsOpen((FuncFixedId)_def.id, false))
            {
                return false;
            }
            // RefreshTime also writes the first countdown text, so the label is current before the
            // first tick fires.
            if (RefreshTime())
            {
                // Removing before adding stops a repeated Init on the same row from registering
                // SecondsInvoke twice.
                Tick.RemoveSecondsInvoke(SecondsInvoke);
                Tick.AddSecondsInvoke(SecondsInvoke);
            }
            else
            {
                Tick.RemoveSecondsInvoke(SecondsInvoke);
                return false;
            }
            // Name and icon are set only for rows that will be shown.
            _nameLabel.text = _def.name;
            _icon.Init("Icon/Guide", _def.iconId);
            return true;
        }

        /// <summary>
        /// The result of RefreshTime is ignored here. Once a period ends, the tick keeps running
        /// and the label keeps its last written text until OnDisable or OnDestory removes the
        /// callback.
        /// </summary>
        private void SecondsInvoke()
        {
            RefreshTime();
        }

        /// <summary>
        /// Branches on _def.id. Each known id reads its manager's schedule, writes the remaining
        /// seconds through UpdateTime with an end suffix, and returns true. It returns false when
        /// the function is not in a running period, and for any id not listed below. Seconds come
        /// from casting TimeSpan.TotalSeconds to long, which truncates toward zero, so 59.9 seconds
        /// left shows as 59.
        /// </summary>
        private bool RefreshTime()
        {
            if (_def.id == 23)    //竞技场
            {
                // The arena handler supplies the remaining seconds directly, and this branch
                // returns true unconditionally.
                long leftTime = ArenaManager.arenaHandler.LeftTime();
                UpdateTime(LangDefined.GetText("结束"), leftTime);
                return true;
            }
            else if (_def.id == 25)   //冠军赛
            {
                var nowTime = TimeManager.GetServerLocalDateTime();
                // Three cases. At or after matchEndTime it returns false. Between startTime and
                // matchEndTime it counts down to matchEndTime. Before startTime it returns false.
                if (nowTime >= ArenaManager.championHandler.matchEndTime)
                {
                    return false;
                }
                else if (nowTime >= ArenaManager.championHandler.startTime)
                {
                    var timeSpan = ArenaManager.championHandler.matchEndTime - nowTime;
                    UpdateTime("结束", (long)timeSpan.TotalSeconds);
                    return true;
                }
                return false;
            }
            else if (_def.id == 98)    //新组队竞技场
            {
                if (HotfixArenaManager.newTeamArenaHandler.IsOpen2(false))
                {
                    var serverTime = TimeManager.GetServerLocalDateTime();
                    var endTime = HotfixArenaManager.newTeamArenaHandler.endTime;
                    // The comparison is inclusive, so at the exact end time the row still shows
                    // with zero seconds left.
                    if (serverTime <= endTime)
                    {
                        UpdateTime("结束", (long)(endTime - serverTime).TotalSeconds);
                        return true;
                    }
                }
                return false;
            }
            else if (_def.id == 79)   //武道巅峰
            {
                var nowTime = TimeManager.GetServerLocalDateTime();
                // While IsShowOpenTime is true the row is hidden, whatever the match end time.
                if (HotfixArenaManager.topArenaHandler.IsShowOpenTime(false))
                {
                    return false;
                }
                if (nowTime >= HotfixArenaManager.topArenaHandler.curMathceEndTime)
                {
                    return false;
                }
                var timeSpan = HotfixArenaManager.topArenaHandler.curMathceEndTime - nowTime;
                UpdateTime("结束", (long)timeSpan.TotalSeconds);
                return true;
            }
            else if (_def.id == 38)  //勇者之路
            {
                // A start time of zero means no running period. No end-time check follows, so once
                // GetEndTime has passed the span is negative and UpdateTime shows zero.
                if (HeroPathManager.startTime != 0)
                {
                    var timeSpan = HeroPathManager.GetEndTime() - TimeManager.GetServerLocalDateTime();
                    UpdateTime("结束", (long)timeSpan.TotalSeconds);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (_def.id == 95)  //神魔战场
            {
                // Counts down to nextTime only while IsOpenTime is true.
                if (!AncientWarsManager.IsOpenTime())
                {
                    return false;
                }
                var nowTime = TimeManager.GetServerLocalDateTime();
                var timeSpan = AncientWarsManager.nextTime - nowTime;
                UpdateTime("结束", (long)timeSpan.TotalSeconds);
                return true;
            }
            else if (_def.id == 153)   //武神试炼
            {
                // Needs both a start time that has been set and a passing configuration check. If
                // either fails, the row is hidden.
                if (HeroPathPVEManager._startTime != DateTime.MinValue && HeroPathPVEManager.HeroPathPVEConfigOpen())
                {
                    var timeSpan = HeroPathPVEManager.GetEndTime() - TimeManager.GetServerLocalDateTime();
                    UpdateTime("结束", (long)timeSpan.TotalSeconds);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (_def.id == 83)  //公平竞技场
            {
                if (!FairArenaManager.IsOpenTime(false))
                {
                    return false;
                }
                var nowTime = TimeManager.GetServerLocalDateTime();
                var timeSpan = FairArenaManager.endTime - nowTime;
                UpdateTime("结束", (long)timeSpan.TotalSeconds);
                return true;
            }
            else if (_def.id == 174)   //英雄传奇
            {
                HeroLegendData data = HeroLegendManager.GetCurData();
                if (data != null)
                {
                    var tsp = (data.timeDef.endTime - TimeManager.GetServerLocalDateTime()).TotalSeconds;
                    // A period that is already over, including one ending exactly now, hides the
                    // row.
                    if (tsp <= 0)
                    {
                        return false;
                    }
                    UpdateTime("结束", (long)tsp);
                    return true;
                }
                return false;
            }
            else if (_def.id == 40)   //死亡列车
            {
                if (DeadlyTrainManager.startTime != DateTime.MinValue)
                {
                    // CalculateStateAndTime runs first so that isOpening and remainingTime reflect
                    // the current time. Read before it, they would hold whatever the last
                    // calculation left.
                    DeadlyTrainManager.CalculateStateAndTime();
                    if (DeadlyTrainManager.isOpening)
                    {
                        int leftTime = DeadlyTrainManager.remainingTime;
                        UpdateTime("结束", leftTime);
                        return true;
                    }
                }
                return false;
            }
            else if (_def.id == 160)   //纷争圣剑
            {
                if (GearManager.IsOpen(false))
                {
                    GearLevelDefinition def = GearManager.GetNowLevelDef();
                    DateTime nowTime = TimeManager.GetServerLocalDateTime();
                    // The endTime of GetNowLevelDef bounds the countdown. At or past it, the row
                    // is hidden.
                    if (nowTime >= def.endTime)
                    {
                        return false;
                    }
                    var tsp = def.endTime - nowTime;
                    UpdateTime("结束", (long)tsp.TotalSeconds);
                    return true;
                }
                return false;
            }
            else if (_def.id == 161)   //怪物入侵
            {
                if (MonsterIntrudeManager.IsOpen())
                {
                    DateTime nowTime = TimeManager.GetServerLocalDateTime();
                    // GetCurrentDef can return null for the current time, and that case falls
                    // through to the final false.
                    MonsterIntrudeDefintion def = MonsterIntrudeManager.GetCurrentDef(nowTime);
                    if (def != null)
                    {
                        DateTime endTime = def.endTime;
                        // The comparison is strict, so at the exact end time the row is hidden,
                        // unlike the inclusive check for id 98.
                        if (endTime > nowTime)
                        {
                            var timeSpan = endTime - nowTime;
                            UpdateTime("结束", (long)timeSpan.TotalSeconds);
                            return true;
                        }
                        else
                        {
                            return false;
                        }

                    }
                }
                return false;
            }
            else if (_def.id == 154)    //全服英雄王座
            {
                // State 3 is the only state that shows a countdown. In any other state the throne
                // branches below fall through to the final false, and Init hides these rows.
                if (ThroneNewManager.AllServerManager.VerifyServerStartTime(false) && ThroneNewManager.AllServerManager.GetState() == 3)
                {
                    var serverTime = TimeManager.GetServerLocalDateTime();
                    var endTime = ThroneNewManager.AllServerManager._fightEndTime;
                    var timeSpan = endTime - serverTime;
                    UpdateTime("结束", (long)timeSpan.TotalSeconds);
                    return true;
                }
            }
            else if (_def.id == 155)    //分服英雄王座
            {
                // Same state-3 rule as id 154, using the split-server manager. The span to
                // _fightEndTime is not checked for sign, so an overrun shows as zero through the
                // clamp in UpdateTime.
                if (ThroneNewManager.SplitServerManager.VerifyServerStartTime(false) && ThroneNewManager.SplitServerManager.GetState() == 3)
                {
                    var serverTime = TimeManager.GetServerLocalDateTime();
                    var endTime = ThroneNewManager.SplitServerManager._fightEndTime;
                    var timeSpan = endTime - serverTime;
                    UpdateTime("结束", (long)timeSpan.TotalSeconds);
                    return true;
                }
            }
            else if (_def.id == 201)    //六界王座
            {
                // Same throne pattern, using the six-throne manager.
                if (ThroneNewManager.SixThroneManager.VerifyServerStartTime(false) && ThroneNewManager.SixThroneManager.GetState() == 3)
                {
                    var serverTime = TimeManager.GetServerLocalDateTime();
                    var endTime = ThroneNewManager.SixThroneManager._fightEndTime;
                    var timeSpan = endTime - serverTime;
                    UpdateTime("结束", (long)timeSpan.TotalSeconds);
                    return true;
                }
            }
            else if (_def.id == 202)    //六界王座跨服服
            {
                // Same throne pattern, using the cross-area six-throne manager.
                if (ThroneNewManager.SixAreaThroneManager.VerifyServerStartTime(false) && ThroneNewManager.SixAreaThroneManager.GetState() == 3)
                {
                    var serverTime = TimeManager.GetServerLocalDateTime();
                    var endTime = ThroneNewManager.SixAreaThroneManager._fightEndTime;
                    var timeSpan = endTime - serverTime;
                    UpdateTime("结束", (long)timeSpan.TotalSeconds);
                    return true;
                }
            }

            // Reached by ids not listed above and by throne ids whose start-time or state check
            // fails.
            return false;
        }

        /// <summary>
        /// Formats seconds as a countdown followed by the suffix. From one day (86400 seconds) up,
        /// it splits off whole days: 90061 seconds gives 1 day and 3661 remaining seconds, and only
        /// the remainder goes to TimeUtil.Format. Below one day, the whole value is formatted.
        /// </summary>
        public void UpdateTime(string name, long time)
        {
            if (time >= 86400)
            {
                long day = time / 86400;
                long restSeconds = time % 86400;
                // restSeconds is always below 86400, so the uint cast cannot overflow. The day
                // format string goes through LangDefined.GetText; the shorter format below does
                // not.
                _timeLabel.text = string.Format(LangDefined.GetText("{0}天{1}{2}"), day, TimeUtil.Format((uint)restSeconds, true, true), name);
            }
            else
            {
                // Negative values come from a period that has already ended. They are clamped to
                // zero here because the unchecked uint cast would otherwise wrap them to a very
                // large number.
                if (time < 0)
                {
                    time = 0;
                }
                _timeLabel.text = string.Format("{0}{1}", TimeUtil.Format((uint)time, true, true), name);
            }
        }

        /// <summary>
        /// Removes the tick callback so a destroyed row is no longer refreshed.
        /// </summary>
        public override void OnDestory()
        {
            Tick.RemoveSecondsInvoke(SecondsInvoke);
        }

        /// <summary>
        /// Undoes every subscription this class makes: the tick from Init, the click from OnEnable
        /// and the hero path event from the formation flow. Re-enabling restores only the click, so
        /// the tick resumes only when Init runs again.
        /// </summary>
        public override void OnDisable()
        {
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            UIEventListener.Get(_gotoButton).onClick -= OnGotoClick;
            HeroPathManager.OnRequestInfo -= HeroPathManager_OnRequestInfo;
        }

        public override void OnEnable()
        {
            // Paired with the removal in OnDisable, so the handler is attached once for each
            // enabled period.
            UIEventListener.Get(_gotoButton).onClick += OnGotoClick;
        }

        /// <summary>
        /// Checks availability again at click time instead of relying on the state from the last
        /// RefreshTime, then opens the function's module or shows a tip. The first check applies to
        /// every id and returns early when the level gate is closed.
        /// </summary>
        private void OnGotoClick(GameObject go)
        {
            if (!LevelOpenVerify.IsOpen((FuncFixedId)_def.id, true))
            {
                return;
            }
            if (_def.id == 23)    //竞技场
            {
                if (LevelOpenVerify.IsOpen((Enums.FuncFixedId)_def.id, true))
                {
                    UIManager.ShowModule("ArenaMainPanel", ArenaMainType.Arena);
                }
                return;
            }
            else if (_def.id == 25)   //冠军赛
            {
                if (LevelOpenVerify.IsOpen((Enums.FuncFixedId)_def.id, true))
                {
                    if (ArenaManager.championHandler.IsOpen(true))
                    {
                        UIManager.ShowModule("ArenaMainPanel", ArenaMainType.Champion);
                    }
                }
                return;
            }
            else if (_def.id == (uint)FuncFixedId.TeamArena3v3)   //小队竞技场
            {
                if (LevelOpenVerify.IsOpen((Enums.FuncFixedId)_def.id, true))
                {
                    if (DuplicateManager.teamArenaHandler.IsOpen(true))
                    {
                        UIManager.ShowModule("TeamArenaMainPanel");
                    }
                }
                return;
            }
            else if (_def.id == 98)    //组队竞技场
            {
                // All three checks must pass before team size matters. If any fails, the click
                // does nothing more here.
                if (HotfixArenaManager.newTeamArenaHandler.IsOpen(true) && HotfixArenaManager.newTeamArenaHandler.IsGameTime() && HotfixArenaManager.newTeamArenaHandler.IsSigned(true))
                {
                    // A full team opens the panel. Otherwise the tip depends on whether the player
                    // has a team at all.
                    if (FriendTeamManager.IsFull())
                    {
                        UIManager.ShowModule(HotfixUIModuleName.NewTeamArenaMainPanel);
                    }
                    else
                    {
                        if (!FriendTeamManager.HasTeam())
                        {
                            UIManager.ShowFloatTips(LangDefined.GetText("未加入小队"), 1);
                        }
                        else
                        {
                            UIManager.ShowFloatTips(LangDefined.GetText("小队成员未满"), 1);
                        }
                    }
                }
                return;
            }
            else if (_def.id == 79)    //武道巅峰
            {
                if (HotfixArenaManager.topArenaHandler.IsOpenExtend(true))
                {
                    UIManager.ShowModule(HotfixUIModuleName.TopArenaPanel);
                    NotifyManager.DispatchNotify(10051, 0);
                }
                else
                {
                    #region 错误提示
                    // When IsOpenExtend fails, a tip appears only while IsShowOpenTime is true,
                    // and IsOpenWeek chooses between the two messages.
                    if (HotfixArenaManager.topArenaHandler.IsShowOpenTime(false))
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText(HotfixArenaManager.topArenaHandler.IsOpenWeek() ? "已错过本轮武道巅峰报名时间" : "当前为休赛期"), 1);
                    }
                    #endregion
                }
                return;
            }
            else if (_def.id == 38)  //勇者之路
            {
                if (LevelOpenVerify.IsOpen((Enums.FuncFixedId)FuncFixedId.HeroPath, true))
                {
                    // Without a saved hero path formation, the player confirms an alert and sets
                    // one up in FightSettingPanel2 before the main panel can open.
                    if (!FightManager.formationHandler.HasFormation((int)FightFormtionType.HeroPath))
                    {
                        UIManager.ShowAlert("DefaultConfirmAlertPanel", LangDefined.GetText("请先设置出战阵容"), p =>
                        {
                            var param = new FightParam((int)FightFormtionType.HeroPath);
                            param.isSaveMode = false;
                            param.goCallBack = (q) =>
                            {
                                // Removing before adding leaves a single subscription even if the
                                // go callback runs more than once. HeroPathManager_OnRequestInfo
                                // later unsubscribes itself.
                                HeroPathManager.OnRequestInfo -= HeroPathManager_OnRequestInfo;
                                HeroPathManager.OnRequestInfo += HeroPathManager_OnRequestInfo;
                            };
                            UIManager.ShowModule("FightSettingPanel2", param);
                        });
                    }
                    else
                    {
                        UIManager.ShowModule("HeroPathMainPanel");
                    }
                }
                return;
            }
            else if (_def.id == 95)  //神魔战场
            {
                if (AncientWarsManager.IsOpenTime())
                {
                    UIManager.ShowModule(HotfixUIModuleName.AncientWarsPanel);
                }
                return;
            }
            else if (_def.id == 153)   //武神试炼
            {
                if (HeroPathPVEManager._startTime != DateTime.MinValue && HeroPathPVEManager.HeroPathPVEConfigOpen())
                {
                    UIManager.ShowModule(HotfixUIModuleName.HeroPathPVEPanel);
                }
                return;
            }
            else if (_def.id == 83)  //公平竞技场
            {
                if (FairArenaManager.IsOpen(true))
                {
                    UIManager.ShowModule(HotfixUIModuleName.FairArenaPanel);
                }
                return;
            }
            else if (_def.id == 174)   //英雄传奇
            {
                HeroLegendData data = HeroLegendManager.GetCurData();
                if (data != null)
                {
                    var tsp = (data.timeDef.endTime - TimeManager.GetServerLocalDateTime()).TotalSeconds;
                    if (tsp <= 0)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("当前不在开启时间"), 1);
                        return;
                    }
                    UIManager.ShowModule(HotfixUIModuleName.HeroLegendMainPanel);
                }
                return;
            }
            else if (_def.id == 40)   //死亡列车
            {
                // Reads isOpening without recalculating it, so the value comes from the most
                // recent CalculateStateAndTime call, such as the one in RefreshTime.
                if (!DeadlyTrainManager.isOpening)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("当前不在开启时间"), 1);
                    return;
                }
                UIManager.ShowModule("DeadlyTrainFightPanel");
            }
            else if (_def.id == 160)   //纷争圣剑
            {
                if (GearManager.IsOpen(true))
                {
                    UIManager.ShowModule(HotfixUIModuleName.GearMainPanel);
                }
                return;
            }
            else if (_def.id == 161)   //怪物入侵
            {
                if (MonsterIntrudeManager.IsOpen())
                {
                    UIManager.ShowModule(HotfixUIModuleName.MonsterIntrudePanel);
                }
                return;
            }
            else if (_def.id == 154)   //全服英雄王座
            {
                // The throne clicks check only the server start time, not the state-3 condition
                // that RefreshTime uses, and leave the rest to ThroneNewHelper.
                if (ThroneNewManager.AllServerManager.VerifyServerStartTime(true))
                {
                    ThroneNewHelper.TryOpenThreeThroneAllModule(true);
                }
            }
            else if (_def.id == 155)   //分服英雄王座
            {
                if (ThroneNewManager.SplitServerManager.VerifyServerStartTime(true))
                {
                    ThroneNewHelper.TryToOpenPanelByMainScene(true);
                }
            }
            else if (_def.id == 201)   //六界王座
            {
                if (ThroneNewManager.SixThroneManager.VerifyServerStartTime(true))
                {
                    ThroneNewHelper.TryOpenSixThroneAllModule(true);
                }
            }
            else if (_def.id == 202)   //六界王座跨服服
            {
                if (ThroneNewManager.SixAreaThroneManager.VerifyServerStartTime(true))
                {
                    ThroneNewHelper.TryToOpenPanelByMainScene(true);
                }
            }

        }

        /// <summary>
        /// Completes the hero path flow started in OnGotoClick. On the first info event after the
        /// settings panel's go callback, it unsubscribes itself so it runs once, closes
        /// FightSettingPanel2 and opens HeroPathMainPanel.
        /// </summary>
        private void HeroPathManager_OnRequestInfo()
        {
            if (_def.id == 38)
            {
                HeroPathManager.OnRequestInfo -= HeroPathManager_OnRequestInfo;
                UIManager.HideModule("FightSettingPanel2", true);
                UIManager.ShowModule("HeroPathMainPanel");
            }
        }

        /// <summary>
        /// Empty override. Setup happens in Awake, OnEnable and Init.
        /// </summary>
        public override void Start()
        {
        }
    }
}
