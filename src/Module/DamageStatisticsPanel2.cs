/*
 * Shows per-unit fight statistics for both sides of a fight, with one tab per fight when the fight
 * log holds several. Init finds whether the current statistics belong to the live fight log or the
 * replay log. With more than one log, it registers statistics for the other fights through
 * SetOther and shows tabs; otherwise it draws the current fight directly. RefreshUI builds both
 * sides' lists with GetList, which also records the largest damage, healing and damage taken
 * across both sides. It then fills reusable rows through CreateItemList and sets the round count,
 * side names and gameplay name. OnSelectChanged redraws for the chosen tab's log, and OnDisable
 * resets the selection and handler so the next Init starts afresh.
 */
using System;
using Dalnoro;
using Dalnoro.Module;
using UnityEngine;
using System.Collections.Generic;
using Dalnoro.App.Cache;
using Dalnoro.App.Fight;
using Dalnoro.App.Sound;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Dalnoro.App.Scene;
using Dalnoro.App.Utils;
using Dalnoro.Enum;
using Dalnoro.App.Vcr;

namespace Dalnoro.Module
{
    public class DamageStatisticsPanel2 : IGameHotFixPanelInterface
    {
        /// <summary>
        /// Row templates from PrefabMount, cloned under the grids by CreateItemList.
        /// </summary>
        private GameObject DamageStatisticsItem2;
        private GameObject DamageStatisticsEnemyItem2;

        private UIScrollView _sv;
        private UIGrid _memberGrid;
        private UIGrid _enemyGrid;
        private UILabel _roundLabel;
        private PrefabMount _prefabMount;
        private List<UnitFightStatistics> _mList;
        private List<UnitFightStatistics> _eList;
        private UILabel _attackLabel;
        private UILabel _defenseLabel;
        private ToggleButton _attackToggle;
        private ToggleButton _defenseToggle;
        private UILabel _nameLabel;

        /// <summary>
        /// Rows kept across redraws; CreateItemList reuses them by index and only ever grows these
        /// lists.
        /// </summary>
        private List<DamageStatisticsItem2> _itemMList = new List<DamageStatisticsItem2>();
        private List<DamageStatisticsItem2> _itemEList = new List<DamageStatisticsItem2>();
        private TabBar _tabBar;

        /// <summary>
        /// Maxima over both sides' units. Each RefreshUI resets and rebuilds them, then passes them
        /// to every row as the scale of its bars.
        /// </summary>
        private long _topDamage;
        private long _topCure;
        private long _takeDamage;

        /// <summary>
        /// The log list that holds the current fight, live or replay; null when neither holds it.
        /// </summary>
        private FightLogHandler _fightLogHandler;
        public override void Awake()
        {
            this.maskClickClose = false;
            this._prefabMount = this.transform.GetComponent<PrefabMount>();
            this.DamageStatisticsItem2 = this._prefabMount.GetGameObject("DamageStatisticsItem2");
            this.DamageStatisticsEnemyItem2 = this._prefabMount.GetGameObject("DamageStatisticsEnemyItem2");

            this._sv = this.transform.Find("ScrollView").GetComponent<UIScrollView>();
            this._memberGrid = this._sv.transform.Find("MemberGrid").GetComponent<UIGrid>();
            this._enemyGrid = this._sv.transform.Find("EnemyGrid").GetComponent<UIGrid>();

            this._roundLabel = this.transform.Find("RoundLabel").GetComponent<UILabel>();
            this._attackLabel = this.transform.Find("AttackLabel").GetComponent<UILabel>();
            this._defenseLabel = this.transform.Find("DefenseLabel").GetComponent<UILabel>();
            this._nameLabel = this.transform.Find("NameLabel").GetComponent<UILabel>();
            this._attackToggle = this.transform.Find("Attack").GetComponent<ToggleButton>();
            this._defenseToggle = this.transform.Find("Defense").GetComponent<ToggleButton>();

            this._tabBar = this.transform.Find("TabBar").AddComponent<TabBar>();
            this._tabBar.Initialize();
            // Tabs are numbered from 1 in both their normal and selected states; a state without a
            // NameLabel keeps its text.
            for (int i = 0; i < this._tabBar.items.Count; i++)
            {
                var item = this._tabBar.items[i];
                var name = (i + 1).ToString();

                if (item.normalTarget != null)
                {
                    var transform = item.normalTarget.transform.Find("NameLabel");
                    if (transform != null)
                    {
                        transform.GetComponent<UILabel>().text = name;
                    }
                }

                if (item.selectTarget != null)
                {
                    var transform = item.selectTarget.transform.Find("NameLabel");
                    if (transform != null)
                    {
                        transform.GetComponent<UILabel>().text = name;
                    }
                }
            }
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Checks the live fight's log list first, then the replay's. If neither contains the
            // current log, _fightLogHandler stays null as OnDisable left it.
            if (FightManager.statisticsHandler.fightLogInfo != null)
            {
                if (FightManager.fightLogHandler.logList.Contains(FightManager.statisticsHandler.fightLogInfo))
                {
                    _fightLogHandler = FightManager.fightLogHandler;
                }
                else if (VcrManager.fightLogHandler.logList.Contains(FightManager.statisticsHandler.fightLogInfo))
                {
                    _fightLogHandler = VcrManager.fightLogHandler;
                }
            }
            // With several fights, the other fights' statistics are prepared first, then one tab
            // per log is shown and the rest are hidden, and the first tab is selected. This branch
            // does not call RefreshUI itself and relies on that selection reaching
            // OnSelectChanged; OnDisable's reset to -1 keeps 0 a new selection.
            if (_fightLogHandler != null && _fightLogHandler.logList.Count > 1)
            {
                SetOther();
                this._tabBar.gameObject.SetActive(true);
                for (int i = 0; i < _tabBar.items.Count; i++)
                {
                    this._tabBar.items[i].target.SetActive(i < _fightLogHandler.logList.Count);
                }
                this._tabBar.SelectIndex = 0;
                // The TabBar may carry a UIGrid; repositioning it after hiding tabs closes up the
                // visible ones.
                var tempGrid = this._tabBar.GetComponent<UIGrid>();
                if (tempGrid != null)
                {
                    tempGrid.Reposition();
                }
            }
            else
            {
                // A single fight, or a log found in neither list: no tabs, and the current
                // statistics are drawn directly.
                this._tabBar.gameObject.SetActive(false);
                RefreshUI(FightManager.statisticsHandler.fightLogInfo);
            }
        }

        /// <summary>
        /// Registers statistics for every log except the current one, which the live statistics
        /// handler already covers. Logs already registered are skipped, so repeated Init calls add
        /// no duplicates.
        /// </summary>
        private void SetOther()
        {
            if (_fightLogHandler != null)
            {
                for (int i = 0; i < _fightLogHandler.logList.Count; i++)
                {
                    FightLogInfo fight = _fightLogHandler.logList[i];
                    if (fight != FightManager.statisticsHandler.fightLogInfo)
                    {
                        if (HotFightStatisticsHandler.GetOtherhandler(fight) == null)
                        {
                            HotFightStatisticsHandler.AddOther(fight);
                        }
                    }
                }
            }
        }

        private void RefreshUI(FightLogInfo fightLogInfo)
        {
            if (fightLogInfo == null)
            {
                return;
            }

            // The maxima are reset once and then raised by both GetList calls, so member and enemy
            // bars share one scale. Both lists must be built before CreateItemList hands the
            // maxima to the rows.
            _takeDamage = 0;
            _topDamage = 0;
            _topCure = 0;
            this._mList = this.GetList("Member", fightLogInfo);
            this._eList = this.GetList("Enemy", fightLogInfo);

            this.CreateItemList(this._memberGrid, this._mList, this._itemMList, this.DamageStatisticsItem2);
            this.CreateItemList(this._enemyGrid, this._eList, this._itemEList, this.DamageStatisticsEnemyItem2);
            if (fightLogInfo != null)
            {
                this._roundLabel.gameObject.SetActive(true);
                // The round count is the number of recorded rounds.
                this._roundLabel.text = string.Format(LangDefined.GetText("回合数:{0}"), (uint)fightLogInfo.fightRoundList.Count);
            }
            else
            {
                this._roundLabel.gameObject.SetActive(false);
            }

            // first and second are the first hero units on the member side and the enemy side;
            // their user ids key the extra per-user info.
            FightUnitInfo first = fightLogInfo.fightUnitList.Find(p => p.heroInfo != null && p.isMember);
            FightUnitInfo second = fightLogInfo.fightUnitList.Find(p => p.heroInfo != null && !p.isMember);

            _attackLabel.text = LangDefined.GetText("我方");
            this._defenseLabel.text = LangDefined.GetText("敌方");
            // The attack and defense toggles mark the winning side.
            this._attackToggle.selected = fightLogInfo.isWin;
            this._defenseToggle.selected = !fightLogInfo.isWin;
            _nameLabel.text = string.Empty;

            FightLogInfoUserInfo firstInfo = null;
            FightLogInfoUserInfo secondInfo = null;
            Int32 firstServerFightType = 0;
            Int32 secondServerFightType = 0;
            var tempEx = HotFightBaseDecode.GetEx(fightLogInfo);
            if (tempEx != null)
            {
                if (first != null && tempEx.dict.TryGetValue(first.heroInfo.userId, out firstInfo))
                {
                    firstServerFightType = firstInfo.serverFightType;
                }
                if (second != null && tempEx.dict.TryGetValue(second.heroInfo.userId, out secondInfo))
                {
                    secondServerFightType = secondInfo.serverFightType;
                }
            }

            // Gameplay name precedence: the decoder's fight way type (its own gameplayName if set,
            // else the name for that type), then the first side's server fight type, then the
            // second's. Otherwise the label stays empty.
            if (HotFightBaseDecode.fightWayType != 0)
            {
                if (String.IsNullOrEmpty(HotFightBaseDecode.gameplayName))
                {
                    this._nameLabel.text = HotfixFightWayType.GetGameplayName(HotFightBaseDecode.fightWayType);
                }
                else
                {
                    this._nameLabel.text = HotFightBaseDecode.gameplayName;
                }
            }
            else if (firstServerFightType != 0)
            {
                this._nameLabel.text = HotfixFightWayType.GetGameplayName(firstServerFightType);
            }
            else if (secondServerFightType != 0)
            {
                this._nameLabel.text = HotfixFightWayType.GetGameplayName(secondServerFightType);
            }

            // Each side's name comes from its own info together with the opposing side's server
            // fight type; an empty result keeps the default side text.
            var attackName = FightLogInfoUserInfo.GetName(firstInfo, secondServerFightType, HotFightBaseDecode.fightWayType);
            if (!String.IsNullOrEmpty(attackName))
            {
                this._attackLabel.text = attackName;
            }

            var defenseName = FightLogInfoUserInfo.GetName(secondInfo, firstServerFightType, HotFightBaseDecode.fightWayType);
            if (!String.IsNullOrEmpty(defenseName))
            {
                this._defenseLabel.text = defenseName;
            }
            else
            {
                // Fallback for the enemy name: the first boss among enemy monster units, else the
                // monster unit with the most damage among those scanned before any boss. Example:
                // monsters dealing 200 and 500 with no boss give the 500 one. The name comes from
                // the monster definition, or from its unit id when that name is empty.
                MonsterDefinition tempDef = null;
                UnitFightStatistics tempStatistics = null;
                for (int i = 0; i < this._eList.Count; i++)
                {
                    var unitInfo = this._eList[i];
                    if (unitInfo != null && unitInfo.heroInfo != null && unitInfo.heroInfo.monsterId != 0)
                    {
                        var tMonster = MonsterDefined.GetInstance().GetMonsterDefinition(unitInfo.heroInfo.monsterId);
                        if (tMonster != null && tMonster.isBoss)
                        {
                            tempDef = tMonster;
                            break;
                        }


                        // Only strictly greater damage replaces the pick, so on a tie the earlier
                        // unit in cellIndex order stays.
                        if (tempStatistics == null || tempStatistics.damage < unitInfo.damage)
                        {
                            tempStatistics = unitInfo;
                        }
                    }
                }
                if (tempDef == null && tempStatistics != null && tempStatistics.heroInfo.monsterId != 0)
                {
                    tempDef = MonsterDefined.GetInstance().GetMonsterDefinition(tempStatistics.heroInfo.monsterId);
                }
                if (tempDef != null)
                {

                    if (!String.IsNullOrEmpty(tempDef.name))
                    {
                        this._defenseLabel.text = tempDef.name;
                    }
                    else
                    {
                        this._defenseLabel.text = UnitDefined.GetInstance().GetUnitName(tempDef.unitId);
                    }
                }
            }
        }

        /// <summary>
        /// The current log's statistics come from the live handler; any other log's come from those
        /// registered by SetOther. Each unit also raises the panel maxima, and healing counts
        /// shield healing too. Example: healing 300 plus shield 200 against a previous maximum of
        /// 400 sets _topCure to 500.
        /// </summary>
        private List<UnitFightStatistics> GetList(string tag, FightLogInfo fightLogInfo)
        {
            Dictionary<byte, UnitFightStatistics> dic = new Dictionary<byte, UnitFightStatistics>();
            if (fightLogInfo == FightManager.statisticsHandler.fightLogInfo)
            {
                dic = FightManager.statisticsHandler.GetUnitFightStatistics(tag);
            }
            else
            {
                dic = HotFightStatisticsHandler.GetOtherStatistics(tag, fightLogInfo);
            }

            var statisticsList = new List<UnitFightStatistics>();
            if (dic != null)
            {
                foreach (var pair in dic)
                {
                    statisticsList.Add(pair.Value);
                    if (pair.Value.damage > _topDamage)
                    {
                        _topDamage = pair.Value.damage;
                    }

                    long exCure = pair.Value.shieldCure;
                    if (pair.Value.cure + exCure > _topCure)
                    {
                        _topCure = pair.Value.cure + exCure;
                    }

                    if (pair.Value.takeDamage > _takeDamage)
                    {
                        _takeDamage = pair.Value.takeDamage;
                    }
                }
            }

            // Sorted by cellIndex ascending, so rows follow unit positions.
            statisticsList.Sort(UnitSort);
            return statisticsList;
        }

        /// <summary>
        /// Row i shows unit i. Existing rows are reused and reactivated, and missing rows are
        /// cloned from the template and bound to the hotfix type if not bound yet. Rows past the
        /// list are hidden. A null list leaves rows and layout unchanged.
        /// </summary>
        private void CreateItemList(UIGrid grid, List<UnitFightStatistics> list, List<DamageStatisticsItem2> itemList, GameObject go)
        {
            if (list != null)
            {
                var i = 0;
                for (; i < list.Count; i++)
                {
                    var info = list[i];
                    DamageStatisticsItem2 _item2;
                    if (i >= itemList.Count)
                    {
                        var item = NGUITools.AddChild(grid.gameObject, go).GetComponent<HotfixItem>();
                        if (item.panel == null)
                        {
                            // Both the member and the enemy template are bound under the
                            // DamageStatisticsItem2 type name.
                            item.InitWithHotfixName(typeof(DamageStatisticsItem2).Name);
                        }
                        _item2 = item.panel as DamageStatisticsItem2;
                        itemList.Add(_item2);
                    }
                    else
                    {
                        _item2 = itemList[i];
                        _item2.gameObject.SetActive(true);
                    }

                    _item2.Init(info, this._topDamage, this._topCure, this._takeDamage);
                }

                for (int index = i; index < itemList.Count; index++)
                {
                    itemList[index].gameObject.SetActive(false);
                }

                grid.Reposition();
                this._sv.ResetPosition();
            }
        }

        /// <summary>
        /// Orders by cellIndex ascending. Equal indexes compare equal, and List.Sort does not keep
        /// their original order.
        /// </summary>
        private int UnitSort(UnitFightStatistics x, UnitFightStatistics y)
        {
            if (x.cellIndex > y.cellIndex)
                return 1;
            if (x.cellIndex < y.cellIndex)
                return -1;
            return 0;
        }

        public override void OnClose(GameObject button = null)
        {

        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            // The handler is removed before SelectIndex is reset to -1, so the reset cannot reach
            // OnSelectChanged. Clearing _fightLogHandler makes the next Init look the log up
            // again.
            this._tabBar.OnSelectChanged -= this.OnSelectChanged;
            _fightLogHandler = null;
            this._tabBar.SelectIndex = -1;
        }

        public override void OnEnable()
        {
            this._tabBar.OnSelectChanged += this.OnSelectChanged;
        }

        private void OnSelectChanged(int index)
        {
            if (_fightLogHandler != null)
            {
                // Indexes at or past the log count are ignored.
                if (_fightLogHandler.logList.Count > index)
                {
                    this.RefreshUI(_fightLogHandler.logList[index]);
                }
            }
        }

        public override void Start()
        {


        }
    }
}
