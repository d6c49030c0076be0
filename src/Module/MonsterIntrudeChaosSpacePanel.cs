/*
 * Shows the chaos-space world boss: the player's best damage, the boss chosen by the current entry
 * selection and schedule, and a per-second countdown to the next fight window or to its end. Init
 * and the self-info and fight-boss callbacks all go through RefreshAllInfo, while a change of the
 * selected entry redraws only the boss. The rank button either shows a cached world-boss rank list
 * or requests one, and OnRankListBack opens the rank panel when the data arrives. Every
 * subscription made in OnEnable, including the seconds tick and the button clicks, is undone in
 * OnDisable.
 */
using Qingame.Sproto;
using Qingame.Utils;
using System;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.MonsterIntrude;
using Dalnoro.App.Rank;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    class MonsterIntrudeChaosSpacePanel : IGameHotFixPanelInterface
    {
        private UIModelView boss;
        private GameObject helpBtn;
        private UILabel timeTypeLabel;
        private UILabel _monsterLevelLabel;
        private UILabel _maxDamageLabel;
        private GameObject _fightBtn;
        private UILabel _monsterTimeLabel;
        private GameObject _rankBtn;
        private GameObject _rankAwardBtn;
        private UILabel _monsterNameLabel;
        private GameObject _modelGo;

        /// <summary>
        /// Each lookup uses a fixed child path, so a missing node makes the GetComponent or
        /// gameObject access throw.
        /// </summary>
        private void GenAwake()
        {
            _monsterLevelLabel = transform.Find("Center/_beforeModelPanel/_monsterLevelLabel").GetComponent<UILabel>();
            _maxDamageLabel = transform.Find("Center/_beforeModelPanel/_maxDamageLabel").GetComponent<UILabel>();
            _fightBtn = transform.Find("Center/_beforeModelPanel/_fightBtn").gameObject;
            _monsterTimeLabel = transform.Find("Center/_beforeModelPanel/_monsterTimeLabel").GetComponent<UILabel>();
            _rankBtn = transform.Find("Center/_beforeModelPanel/_rankBtn").gameObject;
            _rankAwardBtn = transform.Find("Center/_beforeModelPanel/_rankAwardBtn").gameObject;
            _monsterNameLabel = transform.Find("Center/_beforeModelPanel/_monsterNameLabel").GetComponent<UILabel>();
            _modelGo = transform.Find("Center/_modelGo").gameObject;
        }

        public override void Awake()
        {
            maskClickClose = false;
            GenAwake();
            // The model view is attached to the model node at runtime and is what RefreshBossModel
            // draws the boss into.
            boss = _modelGo.AddComponent<UIModelView>();
            helpBtn = transform.Find("Title/_HelpButton").gameObject;
            timeTypeLabel = transform.Find("Center/_beforeModelPanel/_monsterTimeLabel/label").GetComponent<UILabel>();
        }
        
        public override void Init(object obj = null, bool isResume = false)
        {
            // Nothing is drawn until self info exists; OnReqSelfInfoCallback fills the panel once
            // it arrives.
            MonsterIntrudeInfo selfInfo = MonsterIntrudeManager.GetSelfInfo();
            if (selfInfo != null)
            {
                RefreshAllInfo(selfInfo);
            }
        }

        private void RefreshBossModel()
        {
            // Needs both the selected entry and the schedule definition for the current server
            // time. If either is missing, the name, level and model keep their previous values.
            MonsterIntrudeEntryDefintion entryDef = MonsterIntrudeChooseGroup.GetCurrentSelectDef(1);
            MonsterIntrudeDefintion curdef = MonsterIntrudeManager.GetCurrentDef(TimeManager.GetServerLocalDateTime());
            if (entryDef != null && curdef != null)
            {
                MonsterIntrudeEnemyDefintion bossDef = MonsterIntrudeDefined.GetInstance().GetChaosBossDefine(entryDef.id, curdef.worldBossGroup);
                // The boss comes from the level definition named by bossDef.levelId. When no boss
                // is found, the labels and model are left unchanged.
                var bossMonster = VirtualDreamLandDoorGroup.GetBoss(DuplicateDefined.GetInstance().GetLevelDefinition(1002, bossDef.levelId));
                if (bossMonster != null)
                {
                    _monsterNameLabel.text = bossMonster.name;
                    _monsterLevelLabel.text = bossMonster.level.ToString();
                    boss.InitNew(bossMonster.unitId, bossMonster.rank, 70, null, null);
                }
            }
        }

        private void RefreshAllInfo(MonsterIntrudeInfo selfInfo)
        {
            // Max damage comes from the passed info, and then the boss and countdown are
            // refreshed.
            _maxDamageLabel.text = selfInfo.maxDamage.ToString();
            RefreshBossModel();
            RefreshEndTime();
        }

        public void RefreshEndTime()
        {
            // Start and end are rebuilt on every call from the configured hour, minute and second
            // on today's server date. Values outside the DateTime ranges make the constructor
            // throw.
            if (MonsterIntrudeManager.GetSelfInfo() != null)
            {
                DateTime now = TimeManager.GetServerLocalDateTime();
                int endH = HotProjectDefined.MonsterIntrude_fightEndTime[0];
                int endM = HotProjectDefined.MonsterIntrude_fightEndTime[1];
                int endS = HotProjectDefined.MonsterIntrude_fightEndTime[2];
                int startH = HotProjectDefined.MonsterIntrude_fightStartTime[0];
                int startM = HotProjectDefined.MonsterIntrude_fightStartTime[1];
                int startS = HotProjectDefined.MonsterIntrude_fightStartTime[2];
                DateTime endTime = new DateTime(now.Year, now.Month, now.Day, endH, endM, endS);
                DateTime startTime = new DateTime(now.Year, now.Month, now.Day, startH, startM, startS);
                // There are three windows. Before today's start, the label counts down to the
                // start. After today's end, it counts down to tomorrow's start. Anything in
                // between, including exactly the start or the end, counts down to the end.
                if (now < startTime)
                {
                    var timeLeft = startTime - now;
                    double sec = timeLeft.TotalSeconds;
                    // Clamped so that the cast to uint never gets a negative value.
                    if (sec < 0)
                    {
                        sec = 0;
                    }
                    timeTypeLabel.text = LangDefined.GetText("开始时间");
                    _monsterTimeLabel.text = TimeUtil.Format((uint)sec, false, false);
                    _fightBtn.GetComponent<UIWidget>().SetGray(!MonsterIntrudeManager.CanReqFightWorldBoss());
                }
                else if (now > endTime)
                {
                    // Example: with start 12:00:00, end 14:00:00 and now 15:30:00, the target is
                    // tomorrow at 12:00:00, which is 20.5 hours or 73800 seconds away.
                    startTime = startTime.AddDays(1);
                    var timeLeft = startTime - now;
                    double sec = timeLeft.TotalSeconds;
                    if (sec < 0)
                    {
                        sec = 0;
                    }
                    timeTypeLabel.text = LangDefined.GetText("开始时间");
                    _monsterTimeLabel.text = TimeUtil.Format((uint)sec, false, true);
                    _fightBtn.GetComponent<UIWidget>().SetGray(!MonsterIntrudeManager.CanReqFightWorldBoss());
                }
                else
                {
                    var timeLeft = endTime - now;
                    double sec = timeLeft.TotalSeconds;
                    if (sec < 0)
                    {
                        sec = 0;
                    }
                    timeTypeLabel.text = LangDefined.GetText("剩余时间");
                    _monsterTimeLabel.text = TimeUtil.Format((uint)sec, false, true);
                    // The fight button's gray state is set again on every tick in each branch, so
                    // it follows CanReqFightWorldBoss without a separate event.
                    _fightBtn.GetComponent<UIWidget>().SetGray(!MonsterIntrudeManager.CanReqFightWorldBoss());
                }
            }
        }

        public override void OnClose(GameObject button = null)
        {

        }

        public override void Start()
        {

        }

        public override void OnDestory()
        {

        }

        public override void OnEnable()
        {
            MonsterIntrudeManager.OnSelfInfoGet += OnReqSelfInfoCallback;
            MonsterIntrudeManager.OnReqFightBoss += OnReqFightBoss;
            RankManager.OnRankListBack += OnRankListBack;
            // SeconedTick is registered here and removed in OnDisable, so the countdown runs only
            // while the panel is enabled.
            Tick.AddSecondsInvoke(SeconedTick);
            UIEventListener.Get(_fightBtn).onClick += OnClickFightBtn;
            UIEventListener.Get(_rankBtn).onClick += OnClickRankBtn;
            UIEventListener.Get(_rankAwardBtn).onClick += OnClickRankAwardBtn;
            UIEventListener.Get(helpBtn).onClick += OnClickHelp;
            HotfixPlayerPrefsUtil.OnMonsterIntrudeSelectEntryChange += ChooseDiffcutChange;
        }

        private void ChooseDiffcutChange()
        {
            // Only the boss name, level and model follow the selected entry; damage and countdown
            // are left alone.
            RefreshBossModel();
        }

        public override void OnDisable()
        {
            MonsterIntrudeManager.OnSelfInfoGet -= OnReqSelfInfoCallback;
            MonsterIntrudeManager.OnReqFightBoss -= OnReqFightBoss;
            RankManager.OnRankListBack -= OnRankListBack;
            Tick.RemoveSecondsInvoke(SeconedTick);
            UIEventListener.Get(_fightBtn).onClick -= OnClickFightBtn;
            UIEventListener.Get(_rankBtn).onClick -= OnClickRankBtn;
            UIEventListener.Get(_rankAwardBtn).onClick -= OnClickRankAwardBtn;
            UIEventListener.Get(helpBtn).onClick -= OnClickHelp;
            HotfixPlayerPrefsUtil.OnMonsterIntrudeSelectEntryChange -= ChooseDiffcutChange;
        }

        private void SeconedTick()
        {
            RefreshEndTime();
        }

        private void OnRankListBack(RankType obj)
        {
            // Other rank types are ignored. Any world-boss rank list that arrives while the panel
            // is enabled opens the damage rank panel, not only one requested by this button.
            if (obj == RankType.WorldBossRank)
            {
                RankInfoList<RankInfo> rankList = RankManager.GetRankList<RankInfo>(RankType.WorldBossRank);
                UIManager.ShowModule(HotfixUIModuleName.MonsterIntrudeDamageRankPanel, new object[] { rankList });
            }
        }

        private void OnReqSelfInfoCallback()
        {
            MonsterIntrudeInfo selfInfo = MonsterIntrudeManager.GetSelfInfo();
            if (selfInfo != null)
            {
                RefreshAllInfo(selfInfo);
            }
        }

        private void OnClickHelp(GameObject go)
        {
            UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("MonsterIntrude"));
        }

        private void OnClickRankBtn(GameObject btn)
        {
            // With cached data the panel opens at once. Otherwise the request is sent and the
            // panel opens later from OnRankListBack.
            if (RankManager.HasRankListData(RankType.WorldBossRank))
            {
                RankInfoList<RankInfo> rankList = RankManager.GetRankList<RankInfo>(RankType.WorldBossRank);
                UIManager.ShowModule(HotfixUIModuleName.MonsterIntrudeDamageRankPanel, new object[] { rankList });
            }
            else
            {
                RankManager.RequestRankList(RankType.WorldBossRank, true);
            }
        }

        private void OnClickRankAwardBtn(GameObject btn)
        {
            // Passes the whole award list from the definitions as the panel argument.
            UIManager.ShowModule(HotfixUIModuleName.MonsterIntrudeRankAwardPanel, MonsterIntrudeDefined.GetInstance().awardList);
        }

        private void OnClickFightBtn(GameObject btn)
        {
            // Clicks arrive here whatever the button's gray state, and this check decides whether
            // the choose panel opens.
            if (MonsterIntrudeManager.CanReqFightWorldBoss(true))
            {
                UIManager.ShowModule(HotfixUIModuleName.MonsterIntrudeChoosePanel);
            }
        }

        private void OnReqFightBoss()
        {
            // After a fight request, the damage, boss and countdown are redrawn from the latest
            // self info.
            MonsterIntrudeInfo selfInfo = MonsterIntrudeManager.GetSelfInfo();
            if (selfInfo != null)
            {
                RefreshAllInfo(selfInfo);
            }
        }
    }
}
