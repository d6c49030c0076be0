/*
 * Shows the world boss screen: the boss model and level, a damage progress bar toward the next
 * damage prize, the remaining attempts, an attack addition label and a damage ranking list. Awake
 * caches the child widgets, and Init reads the boss level for the current difficulty and fills
 * every section. OnEnable and OnDisable pair the button and manager event subscriptions, so boss
 * pushes, fight wins and rank replies only refresh the panel while it is active. Fighting opens
 * the fight setting panel and passes the chosen fight parameters back through the shared
 * OtherWorldBack object.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Loader;
using Dalnoro.App.OtherWorld;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.UI;

namespace Dalnoro.Module
{
    public class OtherWorldBossPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// Rank rows created so far. Rows are reused by position, and surplus rows are hidden
        /// rather than destroyed.
        /// </summary>
        private List<OtherWorldBossRankItem> _rankList = new List<OtherWorldBossRankItem>();

        private UILabel _nameLabel;
        private UILabel _lvLabel;

        private UIProgressBar _bar;
        private UILabel       _proLabel;

        private UIModelView   _model;
        private UILabel       _awardLabel;
        private ItemIconLoad  _icon;
        private GameObject     _fightButton;
        private UIScrollView   _sv;
        private UIGrid         _grid;
        private GameObject     OtherWorldBossRankItem;
        private Mount.PrefabMount   _mount;
        private UILabel        _timesLabel;
        private GameObject     _awardButton;
        private GameObject     _hurtButton;
        private OtherWorldBack _back;

        /// <summary>
        /// The damage prize the progress bar currently targets, chosen by SetDef; it is null when
        /// no prize of type 5 exists.
        /// </summary>
        private OtherWorldPrizeSubDefinition _pDef;

        private LevelDefinition _levelDef;
        private UILabel         _atkLabel;


        public override void Awake()
        {
            maskClickClose = false;
            _nameLabel     = base.transform.Find("NameLabel").GetComponent<UILabel>();
            _lvLabel       = base.transform.Find("LvLabel").GetComponent<UILabel>();
            _bar           = base.transform.Find("Bar").GetComponent<UIProgressBar>();
            _proLabel      = _bar.transform.Find("ProLabel").GetComponent<UILabel>();

            _model      = base.transform.Find("Model").AddComponent<UIModelView>();
            _awardLabel = base.transform.Find("AwardLabel").GetComponent<UILabel>();
            _icon       = _awardLabel.transform.Find("Icon").AddComponent<ItemIconLoad>();

            _fightButton = base.transform.Find("FightButton").gameObject;

            _mount                 = transform.GetComponent<Mount.PrefabMount>();
            OtherWorldBossRankItem = _mount.GetGameObject("OtherWorldBossRankItem");

            _sv   = base.transform.Find("RankScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();

            _timesLabel      = base.transform.Find("TimesLabel").GetComponent<UILabel>();
            _awardButton     = base.transform.Find("AwardButton").gameObject;
            _hurtButton      = base.transform.Find("HurtButton").gameObject;
            _atkLabel =  base.transform.Find("AtkLabel").GetComponent<UILabel>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            _back = obj as OtherWorldBack;;
            
            var diffDef = OtherWorldDefined.GetInstance()
                                           .GetDifficultyDef(OtherWorldManager.difficultyId);
            // The level definition is only replaced when the difficulty is found. A missing
            // difficulty keeps the previous level, and on the first open it leaves the level null,
            // so RefreshBoss returns early.
            if (diffDef != null)
                _levelDef = DuplicateDefined.GetInstance()
                                            .GetLevelDefinition(diffDef.boss, diffDef.bossLevel);

            _icon.Init(HotProjectDefined.otherWorldItemId);
            RefreshBoss();

            RefreshRank();
            _timesLabel.text = string.Format(LangDefined.GetText("剩余次数:{0}"),
                                             OtherWorldManager.bossLeftTimes);

            // Rankings are only requested when the manager flags them; the reply arrives later
            // through OnGetRank, which redraws the list.
            if (OtherWorldManager.isNeedGetRank)
            {
                OtherWorldManager.ReqGetCoinGetRank();
            }

            // The label appears only when the last used attempt count has reached the configured
            // fight count, some attempts are recorded overall, and the addition for allBossTimes
            // is positive.
            if (OtherWorldManager.lastUsedBossTimes >= HotProjectDefined.otherWorldBossFightTimes &&
                OtherWorldManager.allBossTimes > 0)
            {
                var atk = HotProjectDefined.GetOtherWorldBossAtkAddition(
                                                                         (uint) OtherWorldManager.allBossTimes);
                if (atk > 0)
                {
                    _atkLabel.gameObject.SetActive(true);
                    // The addition is a fraction. The "0.#" format keeps at most one decimal and
                    // drops a trailing zero, so 0.155 shows "15.5%" and 0.1 shows "10%".
                    _atkLabel.text = $"{(atk * 100).ToString("0.#")}%";
                }
                else
                {
                    _atkLabel.gameObject.SetActive(false);
                }
            }
            else
            {
                _atkLabel.gameObject.SetActive(false);
            }

            RefreshAward();
        }

        /// <summary>
        /// Updates the bar and reward label against the prize chosen by SetDef; with no prize, both
        /// keep their earlier content.
        /// </summary>
        private void RefreshAward()
        {
            var allHurt = OtherWorldManager.allBossHurt;
            SetDef(allHurt);
            if (_pDef != null)
            {
                var targetHurt = _pDef.param2.ToLong();
                // Once the target is reached, the bar is set full and the text reads
                // target/target, so damage past the threshold never shows above 100%.
                if (allHurt >= targetHurt)
                {
                    _bar.value = 1;
                    _proLabel.text =
                        $"{OtherWorldBossAwardItem.ShowGetNum(targetHurt)}/{OtherWorldBossAwardItem.ShowGetNum(targetHurt)}";
                }
                else
                {
                    // For example, 300 damage against a 1000 target gives 0.3; the float cast
                    // keeps the division from truncating to 0.
                    _bar.value     = allHurt / (float) targetHurt;
                    _proLabel.text =
                        $"{OtherWorldBossAwardItem.ShowGetNum(allHurt)}/{OtherWorldBossAwardItem.ShowGetNum(targetHurt)}";
                }

                // The coin reward is scaled by the profit addition and truncated toward zero, so
                // 100 coins at an addition of 1.5 shows "+150".
                _awardLabel.text = string.Format(LangDefined.GetText("+{0}"),
                                                 ((int) (_pDef.coin * OtherWorldManager.profitAddition))
                                                .ToString());
            }
        }

        /// <summary>
        /// Picks the first prize, in enumeration order, whose damage threshold is still above
        /// allHurt, or the last prize when every threshold is reached. With thresholds 100, 500 and
        /// 1000: 600 damage selects 1000, 50 damage selects 100, and 2000 damage selects 1000 as
        /// the last one. Nothing is selected when the type has no prizes.
        /// </summary>
        private void SetDef(long allHurt)
        {
            _pDef = null;
            var def = OtherWorldDefined.GetInstance()
                                       .GetPrizeByType(5);
            if (def != null)
            {
                foreach (var pair in def.dict)
                {
                    for (int i = 0; i < pair.Value.Count; i++)
                    {
                        var prize  = pair.Value[i];
                        var needHurt = prize.param2.ToLong();
                        // The first prize is always taken. The loop moves on if that prize is
                        // already reached; otherwise it becomes the target.
                        if (_pDef == null)
                        {
                            _pDef = prize;
                            if (allHurt >= needHurt)
                            {
                                continue;
                            }
                            else
                            {
                                return;
                            }
                        }
                        else
                        {
                            // Each later prize replaces the previous one, and the search stops at
                            // the first prize not yet reached.
                            if (allHurt < needHurt)
                            {
                                _pDef = prize;
                                return;
                            }
                            else
                            {
                                _pDef = prize;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Binds one row per ranking entry and hides rows left over from a longer earlier list. It
        /// then repositions the grid and resets the scroll position.
        /// </summary>
        private void RefreshRank()
        {
            for (var i = 0; i < OtherWorldManager.rankList.Count; i++)
            {
                var item = GetRankItem(i);
                item.Init(OtherWorldManager.rankList[i]);
            }

            for (var i = OtherWorldManager.rankList.Count; i < _rankList.Count; i++)
            {
                _rankList[i].gameObject.SetActive(false);
            }

            _grid.Reposition();
            _sv.ResetPosition();
        }

        /// <summary>
        /// Returns the pooled row at position i after reactivating it, or creates a new one.
        /// RefreshRank asks for indices in order, so a new row always lands at index i.
        /// </summary>
        private OtherWorldBossRankItem GetRankItem(int i)
        {
            if (i < _rankList.Count)
            {
                var rankItem = _rankList[i];
                rankItem.gameObject.SetActive(true);
                return rankItem;
            }

            var go = NGUITools.AddChild(_grid.gameObject, OtherWorldBossRankItem);
            var hfi = go.GetComponent<HotfixItem>();
            // The prefab's HotfixItem may already carry its panel; it is only bound to the rank
            // item script when it does not.
            if (hfi.panel == null)
            {
                hfi.InitWithHotfixName(typeof(OtherWorldBossRankItem).Name);
            }

            var item = hfi.panel as OtherWorldBossRankItem;
            _rankList.Add(item);
            return item;
        }

        /// <summary>
        /// Shows the boss model, level and name. It does nothing when there is no level definition
        /// or the level has no boss, and leaves the old display when the monster definition is
        /// missing.
        /// </summary>
        private void RefreshBoss()
        {
            if (_levelDef == null || _levelDef.bossId == 0)
                return;

            var def = MonsterDefined.GetInstance().GetMonsterDefinition(_levelDef.bossId);
            if (def != null)
            {
                _model.InitNew(def.unitId, def.rank, 100, null, null, "idle");
                _lvLabel.text   = $"Lv.{def.level}";
                // An empty monster name falls back to the unit's name.
                _nameLabel.text = string.IsNullOrEmpty(def.name)
                                      ? UnitDefined.GetInstance()
                                                   .GetUnitName(def.unitId)
                                      : def.name;
            }
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Each removal matches an addition in OnEnable, so re-enabling does not stack duplicate
        /// handlers.
        /// </summary>
        public override void OnDisable()
        {
            UIEventListener.Get(_fightButton).onClick -= OnFightClick;
            UIEventListener.Get(_awardButton).onClick -= OnAwarkClick;
            UIEventListener.Get(_hurtButton).onClick  -= OnHurtClick;

            OtherWorldManager.OnGetRank              -= OnGetRank;
            OtherWorldManager.OnBossPush             -= OnBossPush;
            OtherWorldManager.OnFightWin             -= OnFightWin;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_fightButton).onClick += OnFightClick;
            UIEventListener.Get(_awardButton).onClick += OnAwarkClick;
            UIEventListener.Get(_hurtButton).onClick  += OnHurtClick;

            OtherWorldManager.OnGetRank              += OnGetRank;
            OtherWorldManager.OnBossPush             += OnBossPush;
            OtherWorldManager.OnFightWin             += OnFightWin;
        }

        private void OnHurtClick(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.OtherWorldBossAwardPanel);
        }

        private void OnAwarkClick(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.OtherWorldRankAwardPanel);
        }

        /// <summary>
        /// A win refreshes only the attempt count and the ranking; the damage progress is redrawn
        /// on the next boss push.
        /// </summary>
        private void OnFightWin(OtherWorldMapPosDefinition obj)
        {
            _timesLabel.text = string.Format(LangDefined.GetText("剩余次数:{0}"),
                                             OtherWorldManager.bossLeftTimes);
            if (OtherWorldManager.isNeedGetRank)
            {
                OtherWorldManager.ReqGetCoinGetRank();
            }
        }

        private void OnBossPush()
        {
            RefreshBoss();
            RefreshAward();

            if (OtherWorldManager.isNeedGetRank)
            {
                OtherWorldManager.ReqGetCoinGetRank();
            }
        }

        private void OnGetRank()
        {
            RefreshRank();
        }

        private void OnFightClick(GameObject go)
        {
            // Attempts are checked before the fight setup opens; with none left, only a short tip
            // appears.
            if (OtherWorldManager.bossLeftTimes <= 0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("今日挑战次数不足,无法挑战"),
                                        1f);
                return;
            }

            // A new parameter object is made on each click, so the callback is attached to that
            // object only.
            var param = new App.Fight.FightParam(118, null);
            param.isSaveMode = false;

            param.goCallBack += OnGoCallBack;
            UIManager.ShowModule("FightSettingPanel2", param);
        }

        /// <summary>
        /// Closes the setup panel and stores the chosen parameters on the shared back object. It
        /// then lets the owner start the fight through OnFightBack, which may be unset.
        /// </summary>
        private void OnGoCallBack(App.Fight.FightParam obj)
        {
            UIManager.HideModule("FightSettingPanel2", true);
            _back.fightParam = obj;
            _back.OnFightBack?.Invoke(_back);
        }

        public override void Start()
        {
        }
    }
}
