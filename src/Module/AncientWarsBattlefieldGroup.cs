/*
 * Shows one camp's battlefield screen. Awake finds the child widgets once and attaches
 * hotfix-driven panels for each small boss slot, the final boss, the mine and the totems. Init
 * must come after Awake: it passes a camp's info to those panels and fills the title, the
 * remaining-challenge count, the totem buff icon and the map red point. While enabled, the group
 * listens to AncientWarsManager and AwardManager events, which redraw the count label, the buff
 * for its own camp, or every child's state after a win push. The buy button opens an exchange
 * panel for extra challenges, and the map button hands off to OnMapClickBack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.App.AncientWars;
using Dalnoro.Defined;
using Dalnoro.App.UI;
using Dalnoro.App.Award;
using Dalnoro.Enums;

namespace Dalnoro.Module {
    public class AncientWarsBattlefieldGroup : IGameHotFixItemInterface {
        /// <summary>
        /// Called by OnMapClick with no arguments; while it is null, the map button does nothing.
        /// </summary>
        public Action OnMapClickBack;
        /// <summary>
        /// Filled in Awake in child order, so index i holds the panel on the child named "Boss"+i,
        /// and Init pairs it with boss id i+1.
        /// </summary>
        private List<AncientWarsBattlefieldSmallBoss> _bossList = new List<AncientWarsBattlefieldSmallBoss>();

        private UILabel _timesLabel;
        private GameObject _buyButton;
        private UILabel _titleLabel;

        private Transform _bossGroup;
        private IconLoad _icon;
        private UILabel _levelLabel;
        private AncientWarsBattlefieldBoss _boss;
        private AncientWarsBattlefieldMine _mine;
        private AncientWarsBattlefieldTotems _totems;
        private PreviewLoad _bgLoad;
        /// <summary>
        /// Copied from the camp info in Init and public, so outside code can read which camp this
        /// group shows.
        /// </summary>
        public byte camp;
        private AncientWarsCampInfo _campInfo;

        private GameObject _mapButton;
        private GameObject _redPoint;
        public override void Awake() {
            _timesLabel = transform.Find("TImesLabel").GetComponent<UILabel>();
            _buyButton = transform.Find("BuyButton").gameObject;
            _titleLabel = transform.Find("TitleLabel").GetComponent<UILabel>();
            _bossGroup = transform.Find("BossGroup");
            // The loop uses childCount to build the names Boss0 up to Boss(childCount-1), so the
            // children must be named in that sequence.
            for (int i = 0; i < _bossGroup.childCount; i++) {
                HotfixItem hotfixItem= _bossGroup.Find("Boss"+i).AddComponent<HotfixItem>();
                hotfixItem.InitWithHotfixName(typeof(AncientWarsBattlefieldSmallBoss).Name);
                // panel is the object created by InitWithHotfixName; the as cast gives null if it
                // is of another type.
                AncientWarsBattlefieldSmallBoss smallBoss = hotfixItem.panel as AncientWarsBattlefieldSmallBoss;
                _bossList.Add(smallBoss);
            }

            _mapButton = transform.Find("MapButton").gameObject;
            _redPoint = _mapButton.transform.Find("RedPoint").gameObject;

            HotfixItem mine = transform.Find("Mine").AddComponent<HotfixItem>();
            mine.InitWithHotfixName(typeof(AncientWarsBattlefieldMine).Name);
            _mine = mine.panel as AncientWarsBattlefieldMine;

            HotfixItem totems = transform.Find("Totems").AddComponent<HotfixItem>();
            totems.InitWithHotfixName(typeof(AncientWarsBattlefieldTotems).Name);
            _totems = totems.panel as AncientWarsBattlefieldTotems;

            HotfixItem boss = transform.Find("Boss").AddComponent<HotfixItem>();
            boss.InitWithHotfixName(typeof(AncientWarsBattlefieldBoss).Name);
            _boss = boss.panel as AncientWarsBattlefieldBoss;


            _icon = transform.Find("Buff").AddComponent<IconLoad>();
            _levelLabel = _icon.transform.Find("LevelLabel").GetComponent<UILabel>();

            _bgLoad= transform.Find("BgTexture").AddComponent<PreviewLoad>();
        }
        /// <summary>
        /// Boss ids are 1-based: with three small boss slots, they get ids 1, 2 and 3, and the
        /// final boss gets id 4 (_bossList.Count + 1). Every boss panel also gets nowIndex so it
        /// can show its progress state.
        /// </summary>
        public void Init(AncientWarsCampInfo campInfo) {

            _campInfo = campInfo;
            camp = _campInfo.camp;            
            // The background texture is chosen by camp number.
            _bgLoad.Init(Enums.HotfixAssetChildPath.PreviewAncientWars, camp);
            for (int i = 0; i < _bossList.Count; i++) {
                _bossList[i].Init(AncientWarsManager.GetBossInfo(_campInfo, (uint)(i+1)),_campInfo.nowIndex);
            }
            // The final boss is optional; if no info exists for id Count+1, its panel is not
            // initialised and the title keeps its previous text.
            AncientWarsBossInfo bossInfo = AncientWarsManager.GetBossInfo(_campInfo, (uint)(_bossList.Count + 1));
            if (bossInfo != null) {
                _boss.Init(bossInfo, _campInfo.nowIndex);
                AncientWarsDefinition boss = bossInfo.def;
                _titleLabel.text = boss.areaName;
            }
            _timesLabel.text = AncientWarsManager.GetLeftTimes().ToString();

            _mine.Init(_campInfo);

            _totems.Init(_campInfo);

            // Both refreshes read _campInfo, so they run only after it has been set above.
            RefreshBuff();
            RefreshRed();
        }
        /// <summary>
        /// Lights the map button's red point when any other camp has a boss that is won (isWin) but
        /// whose reward is not yet taken (isGeted). The point is hidden first, so it goes dark once
        /// nothing qualifies. The break leaves only the inner boss loop, and later camps can only
        /// set the point active again.
        /// </summary>
        private void RefreshRed() {
            _redPoint.SetActive(false);
            for (int i = 0; i < AncientWarsManager.infoList.Count; i++) {
                AncientWarsCampInfo campInfo = AncientWarsManager.infoList[i];
                if (campInfo.camp!= _campInfo.camp) {
                    for (int j = 0; j < campInfo.bossList.Count; j++) {
                        AncientWarsBossInfo bossInfo = campInfo.bossList[j];
                        if (bossInfo.isWin && !bossInfo.isGeted) {
                            _redPoint.SetActive(true);
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Picks the highest totem buff tier reached. subList is scanned from last to first, taking
        /// the first entry whose param is at most totemsExp. For example, with params 0, 100 and
        /// 300 and totemsExp 150, the scan skips 300 and stops at 100. This gives the top tier when
        /// subList is in ascending param order.
        /// </summary>
        private void RefreshBuff() {
            AncientWarsBuffDefinition buff = AncientWarsDefined.GetInstance().GetBuffDef(AncientWarsDefined.TotemsBuff, _campInfo.totemsBuffId);
            AncientWarsBuffSubDefinition buffSub = null;
            if (buff != null && buff.subList.Count >0) {
                for (int i = buff.subList.Count-1; i >=0; i--) {
                    AncientWarsBuffSubDefinition def = buff.subList[i];
                    if (_campInfo.totemsExp >= def.param) {
                        buffSub = def;
                        break;
                    }
                }
            }

            // If there is no buff definition, or the exp is below every tier, the icon is hidden
            // and the skill lookup is skipped.
            if (buffSub == null) {
                _icon.gameObject.SetActive(false);
                return;
            } else {
                _icon.gameObject.SetActive(true);
            }
            // If the skill is not found, the icon stays visible but keeps its previous image,
            // level text and tip.
            var skillDef = SkillDefined.GetInstance().GetSkillDefinition(buffSub.skillId, 0);
            if (skillDef != null) {
                _icon.Init("Icon/Skill", skillDef.iconId);
                _levelLabel.text = "Lv." + skillDef.level;
                // Clicking the icon shows a skill tip for this skill definition.
                TipsManager.RegisterClick(TipsType.SkillTipsSkin, _icon.gameObject, 2, skillDef);
            }
        }
        public override void OnDestory()  { }
        /// <summary>
        /// Removes exactly the handlers that OnEnable adds, so repeated enable and disable cycles
        /// do not stack duplicate subscriptions.
        /// </summary>
        public override void OnDisable()  {
            UIEventListener.Get(_mapButton).onClick -= OnMapClick;
            UIEventListener.Get(_buyButton).onClick -= OnBuyClick;
            AwardManager.OnExchanged -= OnExchanged;
            AwardManager.OnAwardInit -= OnAwardInit;
            AncientWarsManager.OnSignBack -= OnSignBack;
            AncientWarsManager.OnFightBack -= OnFightBack;
            AncientWarsManager.OnTotemsPush -= OnTotemsPush;
            AncientWarsManager.OnWinPush -= OnWinPush;
            AncientWarsManager.OnTimeReset -= OnTimeReset;
        }

        /// <summary>
        /// OnWinPush and OnTotemsPush read _campInfo, so Init is expected to have run before these
        /// events fire.
        /// </summary>
        public override void OnEnable()  {
            UIEventListener.Get(_mapButton).onClick += OnMapClick;
            UIEventListener.Get(_buyButton).onClick += OnBuyClick;
            AwardManager.OnExchanged += OnExchanged;
            AwardManager.OnAwardInit += OnAwardInit;
            AncientWarsManager.OnSignBack += OnSignBack;
            AncientWarsManager.OnFightBack += OnFightBack;
            AncientWarsManager.OnTotemsPush += OnTotemsPush;
            AncientWarsManager.OnWinPush += OnWinPush;
            AncientWarsManager.OnTimeReset += OnTimeReset;
        }

        /// <summary>
        /// This and the next four handlers re-read the left times from AncientWarsManager instead
        /// of counting locally, so the label always reflects the manager.
        /// </summary>
        private void OnAwardInit() {
            _timesLabel.text = AncientWarsManager.GetLeftTimes().ToString();
        }

        private void OnTimeReset() {
            _timesLabel.text = AncientWarsManager.GetLeftTimes().ToString();
        }

        /// <summary>
        /// Redraws every child against this group's own _campInfo.nowIndex. As in Init, the final
        /// boss is refreshed only when its info exists.
        /// </summary>
        private void OnWinPush(uint camp, uint index) {
            for (int i = 0; i < _bossList.Count; i++) {
                _bossList[i].RefreshState(_campInfo.nowIndex);
            }
            if (AncientWarsManager.GetBossInfo(_campInfo, (uint)(_bossList.Count + 1)) != null) {
                _boss.RefreshState(_campInfo.nowIndex);
            }
            _mine.RefreshState();
            _totems.RefreshState();
        }

        /// <summary>
        /// Totem pushes for other camps are ignored; only this group's camp rebuilds the buff icon.
        /// </summary>
        private void OnTotemsPush(byte camp) {
            if (_campInfo.camp == camp) {
                RefreshBuff();
            }
        }

        private void OnFightBack(uint arg1, uint arg2, string hurt) {
            _timesLabel.text = AncientWarsManager.GetLeftTimes().ToString();
        }

        private void OnSignBack(bool obj) {
            _timesLabel.text = AncientWarsManager.GetLeftTimes().ToString();
        }

        private void OnExchanged(AwardTimesInfo obj) {
            _timesLabel.text = AncientWarsManager.GetLeftTimes().ToString();
        }

        /// <summary>
        /// If the client-side limit is not reached, builds exchange info for the buy-times award
        /// and sets its title and callback. When the award is limited, limit becomes the purchases
        /// left; for example, a limit of 5 with 2 already bought gives 3. It then opens
        /// AwardExchangePanel. Otherwise it shows a float tip instead.
        /// </summary>
        private void OnBuyClick(GameObject go) {
            if (AwardManager.IsToLimitClient(HotProjectDefined.ancientWarsBuyTimesCost) == false) {
                AwardExchangeInfo awardExchangeInfo = AwardExchangeInfo.GetAwardExchangeInfo(AwardDefined.GetInstance().GetAwardDefinition(HotProjectDefined.ancientWarsBuyTimesCost));
                awardExchangeInfo.title = LangDefined.GetText("购买挑战次数");
                awardExchangeInfo.onCallBack = OnBuyCallBack;
                // If the award definition is missing, nothing is shown.
                if (awardExchangeInfo.def != null) {
                    bool isLimit = false;
                    int limit = AwardManager.GetAwardIsLimit(awardExchangeInfo.def, ref isLimit);

                    if (isLimit == true) {
                        awardExchangeInfo.limit = limit - AwardManager.GetTimes(HotProjectDefined.ancientWarsBuyTimesCost);
                    }
                    UIManager.ShowModule(HotfixUIModuleName.AwardExchangePanel, awardExchangeInfo);
                }
            } else {
                UIManager.ShowFloatTips(LangDefined.GetText("当天可购买次数已达上限"), 1);
            }
        }

        /// <summary>
        /// num is the amount chosen in the exchange panel, and zero does nothing. The exchange is
        /// sent only while the event is open; the count label updates later through OnExchanged.
        /// </summary>
        private void OnBuyCallBack(int num, AwardExchangeInfo info, object arg3) {
            if (num > 0) {
                if (AncientWarsManager.IsOpenTime()) {
                    AwardManager.Exchange(HotProjectDefined.ancientWarsBuyTimesCost, num, true);
                } else {
                    UIManager.ShowFloatTips(LangDefined.GetText("本期洪荒天道已结束"), 1);
                }
            }
        }

        private void OnMapClick(GameObject go) {
            if (OnMapClickBack != null) {
                OnMapClickBack();
            }
        }

        public override void Start() { }

        
    }
}
