/*
 * Shows the player's fair-arena status panel: level icon and name, score, rank, remaining free and
 * bought fight counts, remaining recruit invitations, and one first-prize reward tier with its
 * item icons and claim button. Awake caches child widgets by path, and Init must run after it to
 * pick the prize tier and fill everything. OnEnable and OnDisable add and remove the button clicks
 * and the FairArenaManager events together; each event re-runs only the refresh methods its data
 * affects. Buying fight times goes through an exchange panel whose callback checks the cost with
 * CheckBuy before sending the request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Arena;
using Dalnoro.App.Award;
using Dalnoro.App.Cache;
using Dalnoro.App.FairArena;
using Dalnoro.App.Fight;
using Dalnoro.App.Property;
using Dalnoro.App.Rank;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class FairArenaInfoGroup : IGameHotFixItemInterface
    {
        private IconLoad _levelIcon;
        private UILabel _nameLabel;
        private UILabel _scoreLabel;
        private UILabel _rankLabel;

        private UIScrollView _sv;
        private UIGrid _grid;

        private UIWidget _getButton;
        private UILabel _getLabel;
        private GameObject _getPoint;

        private GameObject _logButton;

        private UIWidget _recruitButton;
        private UILabel _recruitTimesLabel;

        private GameObject _formationButton;
        private GameObject _heroButton;

        private UILabel _freeTimesLabel;
        private UILabel _buyTimesLabel;
        private GameObject _buyButton;

        private GameObject _awardButton;

        /// <summary>
        /// Pooled item icons for the prize tier, reused by index in RefreshList; entries past the
        /// current item count are hidden, not removed.
        /// </summary>
        private ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>();

        /// <summary>
        /// The prize tier currently shown, chosen by SetFirstDef; null only when the first-prize
        /// list is empty, and then the claim button and item list are left unfilled.
        /// </summary>
        private FairArenaFirstPrizeDefinition _firstPrizeDef;

        public override void Awake()
        {
            _levelIcon = transform.Find("LevelIcon").AddComponent<IconLoad>();
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _scoreLabel = transform.Find("ScoreLabel").GetComponent<UILabel>();
            _rankLabel = transform.Find("RankLabel").GetComponent<UILabel>();

            _sv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();

            _getButton = transform.Find("GetButton").GetComponent<UIWidget>();
            _getLabel = _getButton.transform.Find("GetLabel").GetComponent<UILabel>();
            _getPoint = _getButton.transform.Find("GetPoint").gameObject;

            _logButton = transform.Find("LogButton").gameObject;

            _recruitButton = transform.Find("RecruitButton").GetComponent<UIWidget>();
            _recruitTimesLabel = _recruitButton.transform.Find("TimesLabel").GetComponent<UILabel>();

            _formationButton = transform.Find("FormationButton").gameObject;
            _heroButton = transform.Find("HeroButton").gameObject;

            _freeTimesLabel = transform.Find("FreeTimesLabel").GetComponent<UILabel>();
            _buyTimesLabel = transform.Find("BuyTimesLabel").GetComponent<UILabel>();
            _buyButton = transform.Find("BuyButton").gameObject;

            _awardButton = transform.Find("AwardButton").gameObject;
        }

        /// <summary>
        /// The order matters: SetFirstDef must pick _firstPrizeDef before RefreshGetButton and
        /// RefreshList read it.
        /// </summary>
        public void Init()
        {
            SetFirstDef();
            RefreshUI();
            RefreshGetButton();
            RefreshList();
        }

        void RefreshUI()
        {
            _scoreLabel.text = FairArenaManager.score + "";
            _nameLabel.text = FairArenaManager.levelName;
            var def = FairArenaManager.levelDef;
            if (def != null)
                _levelIcon.Init(HotfixAssetChildPath.IconTopArena, def.iconId);
            else
                _levelIcon.Clear();

            // A rank of 0 means the player is not on the list, so the localized not-ranked text
            // replaces the number.
            if (FairArenaManager.rank == 0)
                _rankLabel.text = LangDefined.GetText("未上榜");
            else
                _rankLabel.text = FairArenaManager.rank + "";

            // Free fights left are the configured daily free count minus fights already used, e.g.
            // 5 free with 2 used shows 3.
            _freeTimesLabel.text = (HotProjectDefined.fairFreeTimes - FairArenaManager.fightTimes) + "";
            _buyTimesLabel.text = FairArenaManager.buyTimes + "";
            int times = HotProjectDefined.fairInvitationTimes - FairArenaManager.invitationTimes;
            // Used invitations can exceed the configured count, so the remainder is clamped at 0;
            // e.g. 3 allowed with 5 used shows 0 and grays the recruit button.
            if (times < 0)
                times = 0;
            _recruitTimesLabel.text = string.Format(LangDefined.GetText("剩余次数:{0}"), times);
            _recruitButton.SetGray(times <= 0);
        }

        /// <summary>
        /// Picks the tier to show by scanning the list from its end and taking the last entry whose
        /// rankId is not yet claimed; with entries A, B, C and only C claimed it shows B. If every
        /// entry is claimed it falls back to the first entry, so the panel still shows a tier in
        /// the claimed state.
        /// </summary>
        void SetFirstDef()
        {
            List<FairArenaFirstPrizeDefinition> defList = FairArenaDefined.GetInstance().firstPrizeList;
            _firstPrizeDef = null;
            for (int i = defList.Count - 1; i >= 0; i--)
            {
                var def = defList[i];
                if (!FairArenaManager.IsGetFirst(def.rankId))
                {
                    _firstPrizeDef = def;
                    break;
                }
            }
            if (_firstPrizeDef == null && defList.Count > 0)
                _firstPrizeDef = defList[0];
        }

        void RefreshGetButton()
        {
            // With no tier selected, the button keeps whatever label and gray state it had before.
            if (_firstPrizeDef != null)
            {
                if (FairArenaManager.IsGetFirst(_firstPrizeDef.rankId))
                {
                    _getLabel.text = LangDefined.GetText("已领取");
                    _getButton.SetGray(true);
                    _getPoint.SetActive(false);
                }
                else
                {
                    // A topLevel of 0 counts as never reached; otherwise the tier is claimable
                    // once topLevel is at or below its rankId, e.g. topLevel 3 against rankId 5
                    // lights the button and the red point.
                    if (FairArenaManager.topLevel != 0 && FairArenaManager.topLevel <= _firstPrizeDef.rankId)
                    {
                        _getLabel.text = LangDefined.GetText("领取");
                        _getButton.SetGray(false);
                        _getPoint.SetActive(true);
                    }
                    else
                    {
                        _getLabel.text = LangDefined.GetText("领取");
                        _getButton.SetGray(true);
                        _getPoint.SetActive(false);
                    }
                }
            }
        }

        void RefreshList()
        {
            int shownCount = 0;
            // Both item arrays must exist; itemIds sets how many icons are shown, and a missing
            // count beyond itemCnts leaves the number label blank.
            if (_firstPrizeDef != null && _firstPrizeDef.itemIds != null && _firstPrizeDef.itemCnts != null)
            {
                for (int i = 0; i < _firstPrizeDef.itemIds.Length; i++)
                {
                    CommonIcon icon = null;
                    // Icons are reused by index and only created from the shared icon pool when
                    // the list is shorter than the item count.
                    if (i < _iconList.Count)
                    {
                        icon = _iconList[i];
                        icon.gameObject.SetActive(true);
                    }
                    else
                    {
                        icon = GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
                        _iconList.Add(icon);
                    }
                    icon.SetSize(70, 70);
                    icon.isTrigger = true;
                    icon.AddComponent<UIDragScrollView>();
                    icon.Init((byte)ShowIconSource.ItemId, _firstPrizeDef.itemIds[i]);
                    // Tapping an icon opens the item tips view for that item id.
                    TipsManager.RegisterClick("ItemTipsSkin", icon.gameObject, (byte)UITipSourceType.ItemId, _firstPrizeDef.itemIds[i]);
                    if (i < _firstPrizeDef.itemCnts.Length)
                        icon.numLabel = TextUtil.ShowGetNum(_firstPrizeDef.itemCnts[i]);
                    else
                        icon.numLabel = string.Empty;
                    // shownCount ends up equal to the number of items shown, and it marks where hiding
                    // starts below.
                    shownCount++;
                }
            }

            // Icons left over from a tier that had more items are hidden so the grid only lays out
            // the current ones.
            for (int i = shownCount; i < _iconList.Count; i++)
            {
                _iconList[i].gameObject.SetActive(false);
            }
            // The grid is laid out again after icons are shown or hidden, then the scroll view is
            // reset so the list starts at its beginning.
            _grid.Reposition();
            _sv.ResetPosition();
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Every handler added in OnEnable is removed here, keeping the manager events from
            // calling a disabled panel.
            UIEventListener.Get(_getButton.gameObject).onClick -= OnGetClick;
            UIEventListener.Get(_logButton).onClick -= OnLogClick;
            UIEventListener.Get(_recruitButton.gameObject).onClick -= OnRecruitClick;
            UIEventListener.Get(_formationButton).onClick -= OnFormationClick;
            UIEventListener.Get(_heroButton).onClick -= OnHeroClick;
            UIEventListener.Get(_buyButton).onClick -= OnBuyClick;
            UIEventListener.Get(_awardButton).onClick -= OnAwardClick;
            _iconList.OnDisable();
            FairArenaManager.OnScorePush -= OnScorePush;
            FairArenaManager.OnGetFirstAward -= OnGetFirstAward;
            FairArenaManager.OBuyFightTimes -= OBuyFightTimes;
            FairArenaManager.OnFightOver -= OnFightOver;
            FairArenaManager.OnRecruitHero -= OnRecruitHero;

        }

        public override void OnEnable()
        {
            UIEventListener.Get(_getButton.gameObject).onClick += OnGetClick;
            UIEventListener.Get(_logButton).onClick += OnLogClick;
            UIEventListener.Get(_recruitButton.gameObject).onClick += OnRecruitClick;
            UIEventListener.Get(_formationButton).onClick += OnFormationClick;
            UIEventListener.Get(_heroButton).onClick += OnHeroClick;
            UIEventListener.Get(_buyButton).onClick += OnBuyClick;
            UIEventListener.Get(_awardButton).onClick += OnAwardClick;
            FairArenaManager.OnScorePush += OnScorePush;
            FairArenaManager.OnGetFirstAward += OnGetFirstAward;
            FairArenaManager.OBuyFightTimes += OBuyFightTimes;
            FairArenaManager.OnFightOver += OnFightOver;
            FairArenaManager.OnRecruitHero += OnRecruitHero;
        }

        void OnRecruitHero()
        {
            RefreshUI();
        }

        void OnFightOver(bool obj)
        {
            RefreshUI();
        }

        void OBuyFightTimes()
        {
            RefreshUI();
        }

        /// <summary>
        /// After a claim, the claimed tier now counts as taken, so SetFirstDef moves to the next
        /// unclaimed entry before the button and items are redrawn.
        /// </summary>
        void OnGetFirstAward(uint obj)
        {
            SetFirstDef();
            RefreshGetButton();
            RefreshList();
        }

        /// <summary>
        /// A score push can change whether the current tier is claimable, so the claim button is
        /// re-evaluated along with the labels.
        /// </summary>
        void OnScorePush()
        {
            RefreshGetButton();
            RefreshUI();
        }

        void OnAwardClick(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.FairArenaRewardPanel);
        }

        void OnBuyClick(GameObject go)
        {
            // The client-side daily limit for the fight-time exchange is checked first; once it is
            // reached only a tip is shown.
            if (!AwardManager.IsToLimitClient(HotProjectDefined.fairChangeTimeCost))
            {
                AwardExchangeInfo info = AwardExchangeInfo.GetAwardExchangeInfo(AwardDefined.GetInstance().GetAwardDefinition(HotProjectDefined.fairChangeTimeCost));
                info.title = LangDefined.GetText("购买挑战次数");
                info.onCallBack = OnBuyCallBack;
                info.callBackObj = "noCheck";
                // The exchange panel only opens when the award definition was found.
                if (info.def != null)
                {
                    bool hasLimit = false;
                    var limit = AwardManager.GetAwardIsLimit(info.def, ref hasLimit);
                    // When the award has a limit, the remaining count passed to the panel is the
                    // limit minus times already bought, e.g. a limit of 5 with 2 bought leaves 3.
                    if (hasLimit)
                    {
                        info.limit = limit - AwardManager.GetTimes(HotProjectDefined.fairChangeTimeCost);
                    }
                    UIManager.ShowModule("AwardExchangePanel", info);
                }
            }
            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("当天可购买次数已达上限"), 1);
            }
        }

        /// <summary>
        /// Returns whether the player holds enough of the cost item for the requested amount,
        /// showing a tip when not; a request of 0 is checked as 1, and an exchange with no cost
        /// always passes.
        /// </summary>
        bool CheckBuy(AwardExchangeInfo exchangeInfo, int buy)
        {
            if (buy == 0)
                buy = 1;
            // 检查消耗是否满足
            if (exchangeInfo.cost != null)
            {
                // A custom cost callback, when set, computes the total cost for the amount;
                // otherwise the cost is the unit count times the amount, e.g. 20 per unit times 3
                // needs 60.
                if (exchangeInfo.onCostBack != null)
                {
                    long itemCount = ItemManager.GetItemCount(exchangeInfo.cost.id);
                    if (exchangeInfo.onCostBack(buy, exchangeInfo) > itemCount)
                    {
                        // A shortfall of item 205 leads to the offer to buy more of it instead of
                        // the generic not-enough tip.
                        if (205u == exchangeInfo.cost.id)
                            NoResToBuyTimes();
                        else
                            UIManager.ShowFloatTips(LangDefined.GetText("消耗不足无法兑换"), 1);
                        return false;
                    }
                }
                else
                {
                    long itemCount = ItemManager.GetItemCount(exchangeInfo.cost.id);
                    if (exchangeInfo.cost.count * buy > itemCount)
                    {
                        if (205u == exchangeInfo.cost.id)
                            NoResToBuyTimes();
                        else
                            UIManager.ShowFloatTips(LangDefined.GetText("消耗不足无法兑换"), 1);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Offers a confirm alert that opens the exchange panel for the arena award, with the
        /// remaining limit filled in the same way as OnBuyClick; if that award has already hit its
        /// client-side limit, only the generic not-enough tip is shown.
        /// </summary>
        private void NoResToBuyTimes()
        {
            bool isLimit = AwardManager.IsToLimitClient(ProjectDefined.GetInstance().arenaAwardId);
            if (!isLimit)
            {
                var str = LangDefined.GetText("挑战券不足,是否前往购买");
                UIManager.ShowAlert("DefaultConfirmAlertPanel", str, (o) =>
                {
                    var def = AwardDefined.GetInstance().GetAwardDefinition(ProjectDefined.GetInstance().arenaAwardId);
                    if (def != null)
                    {
                        var info = AwardExchangeInfo.GetAwardExchangeInfo(def);
                        if (info.def != null)
                        {
                            bool hasLimit = false;
                            var limit = AwardManager.GetAwardIsLimit(info.def, ref hasLimit);
                            if (hasLimit)
                            {
                                info.limit = limit - AwardManager.GetTimes(ProjectDefined.GetInstance().arenaAwardId);
                            }
                            UIManager.ShowModule("AwardExchangePanel", info);
                        }
                    }
                });
            }
            else
                UIManager.ShowFloatTips(LangDefined.GetText("消耗不足无法兑换"), 1);
        }

        /// <summary>
        /// Called by the exchange panel with the chosen amount; the fight-times request is only
        /// sent after the cost check passes and for a positive amount.
        /// </summary>
        void OnBuyCallBack(int num, AwardExchangeInfo info, object arg3)
        {
            if (CheckBuy(info, num))
            {
                if (num > 0)
                {
                    FairArenaManager.ReqBuyFightTimes(num);
                }
            }
        }

        void OnHeroClick(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.FairArenaHeroListPanel);
        }

        /// <summary>
        /// Opens single-team setup (way type 51) when no type-51 formation is saved, when there is
        /// no level definition, or when the level allows only one team; otherwise it opens the
        /// multi-team formation panel with way type 52.
        /// </summary>
        void OnFormationClick(GameObject go)
        {
            var def = FairArenaManager.levelDef;
            if (FairArenaManager.GetFormation((int)FightWayType.FightWayType51) == null || def == null || def.teamNum == 1)
            {
                FightParam param = new FightParam((uint)FightWayType.FightWayType51);
                param.sceneDef = FairArenaManager.sceneDef;
                param.isSaveMode = true;
                UIManager.ShowModule("FightSettingPanel2", param);
            }
            else
            {
                FightParam param = new FightParam((uint)FightWayType.FightWayType52);
                param.sceneDef = FairArenaManager.sceneDef;
                param.isSaveMode = true;
                UIManager.ShowModule(HotfixUIModuleName.FairArenaFormationPanel, param);
            }
        }


        void OnRecruitClick(GameObject go)
        {
            if (FairArenaManager.isFull)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("您已拥有全部英雄,无法继续招募"), 1);
                return;
            }
            // Recruiting is blocked only when there are no pending recruits and all invitations
            // are used, so pending recruits can still be viewed after the daily count runs out.
            if (FairArenaManager.recruitList.Count <= 0 && FairArenaManager.invitationTimes >= HotProjectDefined.fairInvitationTimes)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("当日招募次数已达上限"), 1);
                return;
            }
            UIManager.ShowModule(HotfixUIModuleName.FairArenaRecruitPanel);
        }

        void OnLogClick(GameObject go)
        {
            UIManager.ShowModule("ArenaRecordPanel", HotfixArenaMainType.FairArena);
        }

        /// <summary>
        /// Opens type-51 formation setup in save mode with the enemy hidden and a save button
        /// label; used when no defensive formation is set yet.
        /// </summary>
        void SiveFormation1()
        {
            FightParam param = new FightParam();
            param.fightWayType = (int)FightWayType.FightWayType51;
            param.goLabelDes = LangDefined.GetText("保存");
            param.showEnemy = false;
            param.isSaveMode = true;
            param.sceneDef = FairArenaManager.sceneDef;
            UIManager.ShowModule("FightSettingPanel2", param);
        }

        void OnGetClick(GameObject go)
        {
            // A type-51 defensive formation must exist before anything can be claimed; the alert's
            // confirm leads straight to its setup.
            if (FairArenaManager.GetFormation((int)FightWayType.FightWayType51) == null)
            {
                UIManager.ShowAlert("DefaultConfirmAlertPanel", LangDefined.GetText("必须先设置自己的防守阵容，才能参与"), o => { SiveFormation1(); });
                return;
            }
            if (_firstPrizeDef != null)
            {
                if (FairArenaManager.IsGetFirst(_firstPrizeDef.rankId))
                    UIManager.ShowFloatTips(LangDefined.GetText("奖励已领取"), 1);
                else
                {
                    // Uses the same claim rule as RefreshGetButton, so a lit button always sends
                    // the claim request.
                    if (FairArenaManager.topLevel != 0 && FairArenaManager.topLevel <= _firstPrizeDef.rankId)
                        FairArenaManager.ReqGetFirstAward(_firstPrizeDef.rankId);
                    else
                        UIManager.ShowFloatTips(LangDefined.GetText("未到达领取条件"), 1);
                }
            }
        }

        public override void Start()
        {
        }
    }
}
