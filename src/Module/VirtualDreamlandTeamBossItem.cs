/*
 * Shows one team boss entry in one of two modes chosen by the info's isSelect flag: a selectable
 * boss with duration and cost, or a found boss with its finder, discovery time, HP bar and a live
 * countdown. Awake caches the child widgets, Init stores the info and redraws, and OnEnable and
 * OnDisable attach and detach the button click and the manager's boss push event. The button
 * either asks to select the boss through VirtualDreamlandTeamManager.ReqSelectBoss, or runs the
 * team, expiry, death and daily-limit checks and opens the fight setting module. That module's go
 * callback then sends the fight request.
 */
using System.Collections.Generic;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.Fight;
using Dalnoro.App.Prefs;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.App.VirtualDreamland;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.UI;

namespace Dalnoro.Module
{
    public class VirtualDreamlandTeamBossItem : IGameHotFixItemInterface
    {
        private UILabel _nameLabel;
        private UILabel _timeLabel;
        private UIModelView _model;
        private UILabel _bossNameLabel;
        private UILabel _leftTimeLabel;
        private UIScrollView _sv;
        private UIGrid _grid;
        private UIWidget _fightButton;
        private UILabel _buttonLabel;
        private ItemIconLoad _cost;
        private UILabel _costLabel;
        private UIProgressBar _bar;
        private UILabel _proLabel;
        /// <summary>
        /// Set by Init and null until then, so RefreshUI, the push handler and the click handler
        /// guard on it. SecondsInvoke and OnGoCallBack are only reached after it is set.
        /// </summary>
        private VirtualDreamlandTeamBossInfo _info;
        public override void Awake()
        {
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _leftTimeLabel = transform.Find("LeftTimeLabel").GetComponent<UILabel>();
            _sv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            // The scroll view clips through its own UIPanel. Copying the parent's add and sorting
            // order and setting its depth one above keeps the award icons drawn over the entry's
            // panel.
            var tempPanel = _sv.GetComponent<UIPanel>();
            var parentPanel = transform.GetComponentInParent<UIPanel>();
            if (tempPanel != null && parentPanel != null)
            {
                tempPanel.addOrder = parentPanel.addOrder; 
                tempPanel.sortingOrder = parentPanel.sortingOrder;
                tempPanel.depth = parentPanel.depth + 1;
            }
            _fightButton = transform.Find("FightButton").GetComponent<UIWidget>();
            _buttonLabel = _fightButton.transform.Find("ButtonLabel").GetComponent<UILabel>();
            _cost = transform.Find("Cost").AddComponent<ItemIconLoad>();
            _costLabel = _cost.transform.Find("CostLabel").GetComponent<UILabel>();
            _bar = transform.Find("Bar").GetComponent<UIProgressBar>();
            _proLabel = _bar.transform.Find("ProLabel").GetComponent<UILabel>();
            _bossNameLabel = transform.Find("BossNameLabel").GetComponent<UILabel>();
        }

        public void Init(VirtualDreamlandTeamBossInfo info)
        {
            _info = info;
            RefreshUI();
        }

        /// <summary>
        /// Redraws every widget from _info and can run again on a re-Init. The per-second callback
        /// is removed first and only added back in found mode, so at most one registration is live.
        /// </summary>
        private void RefreshUI()
        {
            if (_info != null)
            {
                Tick.RemoveSecondsInvoke(SecondsInvoke);
                LevelDefinition levelDef = _info.levelDef;
                VoidStateTeamBossDefinition bossDef = _info.bossDef;
                if (levelDef != null)
                {
                    if (levelDef.bossId != 0)
                    {
                        MonsterDefinition monsterDef = MonsterDefined.GetInstance().GetMonsterDefinition(levelDef.bossId);
                        if (monsterDef != null)
                        {
                            // The model view is added on first use and reused afterwards, so later
                            // refreshes only call InitNew with the new unit.
                            if (_model == null)
                            {
                                _model = transform.Find("Model").AddComponent<UIModelView>();
                            }
                            _model.InitNew(monsterDef.unitId, monsterDef.rank, 55, null, null, "idle");
                        }
                    }
                    _bossNameLabel.text = levelDef.name;
                }
                // bossDef is null for a found boss whose level has no definition; the boss panel
                // lists only select bosses that have one, so select mode reads it unchecked.
                RefreshAward(bossDef != null ? bossDef.getList.list : null);
                // Select mode has no live HP, so the bar is full and shows only hpMax. The button
                // is greyed when IsCanSelect(false) fails, and the click handler checks again with
                // true.
                if (_info.isSelect)
                {
                    _bar.value = 1;
                    _proLabel.text = TextUtil.ShowCostNum(_info.hpMax);
                    _nameLabel.text = string.Format(LangDefined.GetText("持续时间:{0}"), TimeUtil.Format(bossDef.leftTime, false, true));
                    _timeLabel.gameObject.SetActive(false);
                    _buttonLabel.text = LangDefined.GetText("选择");
                    // A cost id of 0 means free: the cost icon is hidden and the left time label
                    // is reused for the free text.
                    if (bossDef.costId == 0)
                    {
                        _cost.gameObject.SetActive(false);
                        _leftTimeLabel.gameObject.SetActive(true);
                        _leftTimeLabel.text = LangDefined.GetText("免费");
                    }
                    else
                    {
                        _leftTimeLabel.gameObject.SetActive(false);
                        _cost.gameObject.SetActive(true);
                        _cost.Init(bossDef.costId);
                        _costLabel.text = TextUtil.ShowCostNum(bossDef.costNum);
                    }
                    _fightButton.SetGray(!VirtualDreamlandTeamManager.IsCanSelect(false));
                }
                else
                {
                    // Found mode never greys the button, because the challenge checks run on click
                    // and report through float tips.
                    _fightButton.SetGray(false);
                    _timeLabel.gameObject.SetActive(true);
                    _leftTimeLabel.gameObject.SetActive(true);
                    // The custom format quotes the slash and escapes the colons, so month/day and
                    // hour:minute:second print with literal separators whatever separators the
                    // current culture uses.
                    _timeLabel.text = string.Format(LangDefined.GetText("发现时间:{0}"), _info.startTime.ToString("MM'/'dd HH\\:mm\\:ss"));
                    _nameLabel.text = string.Format(LangDefined.GetText("发现人:{0}"), _info.name);
                    // An empty monster list is read as an untouched boss and shown as hpMax/hpMax.
                    // Otherwise the bar is hp over hpMax, e.g. 3000 of 12000 gives 0.25.
                    if (_info.monsterList.Count <= 0)
                    {
                        _bar.value = 1;
                        long hpMax = _info.hpMax;
                        _proLabel.text = TextUtil.ShowCostNum(hpMax) + "/" + TextUtil.ShowCostNum(hpMax);
                    }
                    else
                    {
                        _bar.value = (float)_info.hp/(float)_info.hpMax;
                        _proLabel.text = TextUtil.ShowCostNum(_info.hp) + "/" + TextUtil.ShowCostNum(_info.hpMax);
                    }
                    _buttonLabel.text = LangDefined.GetText("挑战");
                    _cost.gameObject.SetActive(false);
                    // Registers the countdown and also runs it once right away, so the label is
                    // filled before the first tick.
                    Tick.AddSecondsInvoke(SecondsInvoke);
                    SecondsInvoke();
                }
            }
        }

        /// <summary>
        /// Per-second countdown for found bosses; select entries ignore the ticks.
        /// </summary>
        private void SecondsInvoke()
        {
            if (!_info.isSelect)
            {
                // The seconds left are truncated toward zero, e.g. 90.7 gives 90. At 0 or below
                // the label shows expired and the callback removes itself, so the uint cast only
                // ever sees positive values.
                long time = (long)(_info.endTime - TimeManager.GetServerLocalDateTime()).TotalSeconds;
                if (time <= 0)
                {
                    _leftTimeLabel.text = LangDefined.GetText("剩余时间:已过期");
                    Tick.RemoveSecondsInvoke(SecondsInvoke);
                }
                else
                {
                    _leftTimeLabel.text = string.Format(LangDefined.GetText("剩余时间:{0}"), TimeUtil.Format((uint)time, false, true));
                }
            }
        }

        /// <summary>
        /// Pool of award icons kept across refreshes. Entries are created on demand, and surplus
        /// ones are hidden rather than destroyed.
        /// </summary>
        private ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>(null);
        /// <summary>
        /// Fills the grid with one icon per award, reusing pooled icons by index. E.g. with 5
        /// pooled icons and 3 awards, icons 0 to 2 are reactivated and updated and icons 3 and 4
        /// are hidden. A null list hides every icon.
        /// </summary>
        private void RefreshAward(List<AwardInfoDefinition> awardInfos)
        {
            int visibleNum = 0;
            if (awardInfos != null)
            {
                visibleNum = awardInfos.Count;
                for (int i = 0; i < awardInfos.Count; i++)
                {
                    AwardInfoDefinition awardInfo = awardInfos[i];
                    CommonIcon ci = null;
                    if (i >= _iconList.Count)
                    {
                        ci = GameObjectPoolManager.iconCache.AddComponent(_grid.transform.gameObject);
                        _iconList.Add(ci);
                    }
                    else
                    {
                        ci = _iconList[i];
                        ci.gameObject.SetActive(true);
                    }
                    // UIDragScrollView lets a drag that starts on an icon scroll the view. The
                    // check stops a pooled icon from getting a second copy.
                    if (ci.GetComponent<UIDragScrollView>() == null)
                    {
                        ci.AddComponent<UIDragScrollView>();
                    }
                    ci.SetSize(75, 75, false);
                    UIUtil.UpdateIconShow(ci, awardInfo.id, awardInfo.type, awardInfo.count, false, ci.gameObject);
                }
            }
            List<CommonIcon> icons = _iconList.GetList();
            for (int i = visibleNum; i < icons.Count; i++)
            {
                var ci = icons[i];
                if (ci != null)
                {
                    ci.gameObject.SetActive(false);
                }
            }
            // Lays the grid out again after the visibility changes and resets the scroll, so the
            // list starts from its beginning.
            _grid.Reposition();
            _sv.ResetPosition();
        }

        /// <summary>
        /// Also removes the countdown here so a destroyed entry is no longer ticked.
        /// </summary>
        public override void OnDestory()
        {
            Tick.RemoveSecondsInvoke(SecondsInvoke);
        }
        /// <summary>
        /// Undoes everything OnEnable attached, plus the countdown, and tells the icon pool, so a
        /// hidden entry no longer reacts to clicks, pushes or ticks.
        /// </summary>
        public override void OnDisable()
        {
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            _iconList.OnDisable();
            UIEventListener.Get(_fightButton.gameObject).onClick -= OnFightClick;
            VirtualDreamlandTeamManager.OnBossPushBack -= OnBossPushBack;
        }
        public override void OnEnable()
        {
            UIEventListener.Get(_fightButton.gameObject).onClick += OnFightClick;
            VirtualDreamlandTeamManager.OnBossPushBack += OnBossPushBack;
        }

        /// <summary>
        /// Only a found-mode entry whose userId matches the pushed one redraws, and only its HP
        /// bar, using the same empty-monster-list rule as RefreshUI.
        /// </summary>
        private void OnBossPushBack(uint userId,bool isAddNew)
        {
            if (_info != null && _info.userId == userId && !_info.isSelect)
            {
                if (_info.monsterList.Count <= 0)
                {
                    _bar.value = 1;
                    long hpMax = _info.hpMax;
                    _proLabel.text = TextUtil.ShowCostNum(hpMax) + "/" + TextUtil.ShowCostNum(hpMax);
                }
                else
                {
                    _bar.value = (float)_info.hp / (float)_info.hpMax;
                    _proLabel.text = TextUtil.ShowCostNum(_info.hp) + "/" + TextUtil.ShowCostNum(_info.hpMax);
                }
            }
        }
        private void OnFightClick(GameObject go)
        {
            if (_info != null)
            {
                // Select path: checks IsCanSelect with tips, needs both definitions, and checks
                // item stock against costNum when a cost exists. It then asks for confirmation,
                // and only the confirm callback sends ReqSelectBoss with levelId.
                if (_info.isSelect)
                {
                    if (!VirtualDreamlandTeamManager.IsCanSelect(true))
                    {
                        return;
                    }
                    VoidStateTeamBossDefinition def = _info.bossDef;
                    LevelDefinition  defBoss = _info.levelDef;
                    if (def == null || defBoss==null)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("配置错误,请稍后尝试"));
                        return;
                    }
                    if (def.costId != 0)
                    {
                        if (ItemManager.GetItemCount(def.costId) < def.costNum)
                        {
                            UIManager.ShowFloatTips(LangDefined.GetText("消耗不足,无法选择"));
                            return;
                        }
                    }
                    string tipText = string.Empty;
                    // The confirmation names the cost count and item only when a cost applies.
                    if (def.costId == 0)
                    {
                        tipText = string.Format(LangDefined.GetText("是否选择{0}?"), defBoss.name);
                    }
                    else
                    {
                        tipText = string.Format(LangDefined.GetText("是否消耗{0}{1}选择{2}?"), def.costNum, ItemDefined.GetInstance().GetItemName(def.costId), defBoss.name);
                    }
                    UIManager.ShowAlert("DefaultConfirmAlertPanel", tipText, (q) =>
                    {
                        VirtualDreamlandTeamManager.ReqSelectBoss(_info.levelId);
                    }, null, null, null, null, null, null);
                }
                else
                {
                    // Challenge path: the checks run in order and the first failure stops with a
                    // float tip. They need a full team, a boss that has not expired on the server
                    // clock, a living boss, a daily count below GetAllFightTime, and the player
                    // found among the team members.
                    if (!FriendTeamManager.IsFull())
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("未加入下队或小队未满,无法挑战"));
                        return;
                    }
                    if (_info.endTime <= TimeManager.GetServerLocalDateTime())
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("Boss已过期"));
                        return;
                    }
                    if (_info.isDeath)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("Boss已死亡"));
                        return;
                    }
                    if (VirtualDreamlandTeamManager.times >= VirtualDreamlandTeamBossPanel.GetAllFightTime())
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("今日挑战次数已达上限"));
                        return;
                    }
                    FriendTeamMemberInfo self = FriendTeamManager.GetMember(Dalnoro.App.User.UserManager.roleId);
                    if (self == null)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("未加入下队或小队未满,无法挑战"));
                        return;
                    }
                    // A member time later than the boss startTime means the player joined after
                    // the boss was found. A warning alert is shown unless this alert type's
                    // no-alert time falls today; ShowFight runs on confirm, or directly when no
                    // alert is shown.
                    if (self.time > _info.startTime)
                    {
                        if (!TimeManager.IsInTodayTimeLocal(PrefsManager.GetNoAlertTime((byte)AlertType.VIRTUALDREAM_TO_CHALLENGE)))
                        {
                            string message = LangDefined.GetText("该Boss是在您加入队伍之前发现的,击破时您无法获得奖励,是否挑战?");
                            AlertInfo alertInfo = new AlertInfo();
                            alertInfo.title = LangDefined.GetText("提示");
                            // extraData hands the alert panel the opt-out label and the same alert
                            // type id that GetNoAlertTime reads above.
                            alertInfo.extraData = new object[]{LangDefined.GetText("今日不再提示"),(byte)AlertType.VIRTUALDREAM_TO_CHALLENGE };
                            alertInfo.message = message;
                            alertInfo.OnConfirm = delegate (object p) {
                                ShowFight();
                            };
                            UIManager.ShowAlert("CanSetStateAlertPanel", alertInfo);
                        }
                        else
                        {
                            ShowFight();
                        }
                    }
                    else
                    {
                        ShowFight();
                    }
                }
            }
        }

        /// <summary>
        /// Builds the team-mode fight settings and opens FightSettingPanel2 with them. When no team
        /// formation exists yet, loadSourceFightType names the formation fight type as the source.
        /// The scene comes from the level's bgPreview, or is random when there is no level.
        /// </summary>
        private void ShowFight()
        {
            FightParam param = new FightParam();
            if (!FightManager.formationHandler.HasFormation(FightWayType.VIRTUALDREAM_TEAM))
            {
                param.loadSourceFightType = FightWayType.VIRTUALDREAM_FORMATION;
            }
            param.fightWayType = FightWayType.VIRTUALDREAM_TEAM;
            param.showEnemy = true;
            param.goLabelDes = LangDefined.GetText("挑战");
            param.isSaveMode = false;
            param.levelDefinition = _info.levelDef;
            param.goCallBack = OnGoCallBack;
            if (param.levelDefinition != null)
            {
                param.sceneDef = SceneDefined.GetInstance().GetSceneFightDefinition(param.levelDefinition.bgPreview);
            }
            else
            {
                param.sceneDef = SceneDefined.GetInstance().GetRandomSceneFightDefinition();
            }
            // The static handler field is set before the module opens, so the fight handler gets
            // this boss's level.
            VirtualDreamlandTeamFightHandler.levelDefinition = _info.levelDef;
            UIManager.ShowModule("FightSettingPanel2", param);
        }

        /// <summary>
        /// Runs when the player confirms in the settings module, and only acts for found bosses.
        /// Expiry and death are checked again because time has passed since the click; ReqFight
        /// then sends the level, the panel's skip choice and the boss userId.
        /// </summary>
        private void OnGoCallBack(FightParam obj)
        {
            if (!_info.isSelect)
            {
                if (_info.endTime <= TimeManager.GetServerLocalDateTime())
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("Boss已过期"));
                    return;
                }
                else if (_info.isDeath)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("Boss已死亡"));
                    return;
                }
                VirtualDreamlandTeamManager.ReqFight(true, _info.levelDef, obj.isSkipFight, _info.userId);
            }
        }

        public override void Start()
        {

        }
    }
}
