/*
 * Quick-challenge (sweep) dialog for an adventure level. Init takes a LevelDefinition and, when
 * that level cannot be swept, swaps in the last fightable one; RefreshInfo then redraws costs,
 * remaining-use labels, the item/diamond toggle and the action button. The item-or-diamond choice
 * lives in _useItem: it is loaded from player prefs on each Init and saved when a toggle is
 * clicked. A click on the action button takes the item, diamond or free path, and each ends in
 * HotAdventureHandler.SweptAwayLevelNew with mode 2, 1 or 0. Handlers are attached in OnEnable and
 * detached in OnDisable, so Awake must run first, because the listeners use the objects it looks
 * up.
 */
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Duplicate;
using Dalnoro.App.UI;
using Dalnoro.App.Loader;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Module;
using UnityEngine;
using Dalnoro.App.Award;
using Dalnoro.App.TimeDate;
using System;
using Dalnoro.Utils;
using Dalnoro.App.User;
using Dalnoro.App.Property;

namespace Dalnoro.Module
{
    public class AdventureFastFightAlertNewPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// Action button; RefreshButton shows or hides it from the uses left or the items owned.
        /// </summary>
        GameObject _fastFightBtn;
        /// <summary>
        /// Opens the pay panel; hidden once HotAdventureHandler.IsActivited() is true, when
        /// _Activied is shown instead.
        /// </summary>
        GameObject _goToActivieBtn;
        GameObject _Activied;

        UILabel _timeLabel;
        /// <summary>
        /// Paid-use limit text, visible only while isCanShowToggle is true; _lastFreeTimesLabel is
        /// its counterpart for the free phase.
        /// </summary>
        UILabel _limitBuyLabel;
        UILabel _lastFreeTimesLabel;

        //描述相关
        UILabel _desLabel;

        //消耗道具相关
        UILabel _itemCostLabel;
        /// <summary>
        /// Shows the item consumed by an item-mode sweep, the one with id
        /// ProjectDefined.duplicateItemId.
        /// </summary>
        CommonIcon _itemCostIcon;

        //消耗钻石相关
        UILabel _diamondCostLabel;
        /// <summary>
        /// Set to item id 2u only in the paid branch of RefreshInfo; the free branch leaves it as
        /// it was.
        /// </summary>
        CommonIcon _diamondCostIcon;
        /// <summary>
        /// Caption of the action button; RefreshButton writes the same text in both modes.
        /// </summary>
        UILabel _cdBtnLabel;

        /// <summary>
        /// Level that sweeps target; kept between Init calls, so an Init with a null obj reuses the
        /// previous one.
        /// </summary>
        LevelDefinition _levelDefinition;

        /// <summary>
        /// While true RefreshInfo returns at once; OnAdventureSwpet resets it to false before
        /// redrawing.
        /// </summary>
        bool _IsReqExchange = false;

        /// <summary>
        /// Looks up each child widget by path, so a missing path throws here. Both CommonIcons are
        /// added as components and set to 32x32 with no border.
        /// </summary>
        public override void Awake()
        {
            _fastFightBtn = transform.Find("FastButton").gameObject;
            _goToActivieBtn = transform.Find("GotoButton").gameObject;
            _timeLabel = transform.Find("DayLeftTimeLabel").GetComponent<UILabel>();
            _lastFreeTimesLabel = transform.Find("FreeCountLabel").GetComponent<UILabel>();
            _limitBuyLabel = transform.Find("PayCountLabel").GetComponent<UILabel>();
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _cdBtnLabel = transform.Find("CdButton/CdButtonLabel").GetComponent<UILabel>();

            //道具选中部分
            ItemBtn = transform.Find("ItemToggle").gameObject;
            // The Btn/Sprite child is the check mark; RefreshInfo lights it only for the selected
            // mode.
            ItemChooseToggleSelcet = ItemBtn.transform.Find("Btn/Sprite").gameObject;
            //钻石选中sp
            DiamondBtn = transform.Find("freeToggle").gameObject;
            DiamondChooseToggleSelcet = DiamondBtn.transform.Find("Btn/Sprite").gameObject;


            _itemCostLabel = transform.Find("ItemToggle/costLabel").GetComponent<UILabel>();
            _itemCostIcon = AssetManager.AddUIComponent<CommonIcon>(transform.Find("ItemToggle/Icon"));

            _diamondCostLabel = transform.Find("freeToggle/costLabel").GetComponent<UILabel>();
            _diamondCostIcon = AssetManager.AddUIComponent<CommonIcon>(transform.Find("freeToggle/Icon"));

            _Activied = transform.Find("Completed").gameObject;

            _itemCostIcon.SetSize(32, 32);
            _itemCostIcon.isShowBorder = false;
            _diamondCostIcon.SetSize(32, 32);
            _diamondCostIcon.isShowBorder = false;

            _timeLabel.gameObject.SetActive(false);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Reloads the saved mode first, so the redraw below and any later click use the stored
            // choice.
            ReadUseItemSetting();
            if (obj != null)
            {
                _levelDefinition = obj as LevelDefinition;
            }

            if (_levelDefinition != null)
            {
                // Fallback for a level that can't be swept: the last fightable level at the same
                // difficulty, then one difficulty lower. If both return null, RefreshInfo still
                // runs.
                if (!DuplicateManager.adventureHandler.IsCanSwept(_levelDefinition.sectionId, _levelDefinition.difficulty, _levelDefinition.id))
                {
                    // Captured before the reassignment, because the first lookup may return null
                    // and the original difficulty is still needed for the second one.
                    var difficulty = _levelDefinition.difficulty;
                    _levelDefinition = DuplicateManager.adventureHandler.GetLastCanFightLevelDefinition(difficulty);
                    if (_levelDefinition == null)
                    {
                        _levelDefinition = DuplicateManager.adventureHandler.GetLastCanFightLevelDefinition((byte)(difficulty - 1));
                    }
                }

                RefreshInfo();
            }
        }
        public override void OnClose(GameObject button = null)
        {

        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            // Removes exactly the handlers added in OnEnable, so an enable/disable cycle leaves no
            // duplicate subscriptions on the listeners or the static events.
            UIEventListener.Get(_goToActivieBtn).onClick -= OnClickGoTo;

            UIEventListener.Get(_fastFightBtn).onClick -= ClickFastClickBtn;
            //道具监听
            UIEventListener.Get(ItemBtn).onClick -= OnClickSelectItem;
            UIEventListener.Get(DiamondBtn).onClick -= OnClickSelcetDiamond;

            DuplicateManager.adventureHandler.OnAdventureSwpet -= OnAdventureSwpet;
            DuplicateManager.adventureHandler.OnRequestAutoPlayInfo -= OnRequestAutoPlayInfo;
            AwardManager.OnAwardValueChanged -= OnAwardTimeInfoRefresh;
        }

        public override void OnEnable()
        {

            UIEventListener.Get(_goToActivieBtn).onClick += OnClickGoTo;

            UIEventListener.Get(_fastFightBtn).onClick += ClickFastClickBtn;
            //道具监听
            UIEventListener.Get(ItemBtn).onClick += OnClickSelectItem;
            UIEventListener.Get(DiamondBtn).onClick += OnClickSelcetDiamond;

            DuplicateManager.adventureHandler.OnAdventureSwpet += OnAdventureSwpet;
            DuplicateManager.adventureHandler.OnRequestAutoPlayInfo += OnRequestAutoPlayInfo;
            AwardManager.OnAwardValueChanged += OnAwardTimeInfoRefresh;
        }

        public override void Start()
        {

        }

        public void RefreshTime()
        {
        }

        /// <summary>
        /// Rebuilds the whole panel from current counts. It runs after Init, after each toggle
        /// click, and on each sweep, auto-play or award event.
        /// </summary>
        public void RefreshInfo()
        {
            if (_IsReqExchange)
            {
                return;
            }
            Dalnoro.App.Award.AwardTimesInfo limitTimeInfo = AwardManager.GetExchangeInfo(818u);
            if (limitTimeInfo != null && limitTimeInfo.lastTime > TimeManager.GetServerLocalDateTime())
            {
                var leftTime = GetLeftTime(limitTimeInfo.lastTime);
            }

            Dalnoro.App.Award.AwardTimesInfo freeTimeInfo = AwardManager.GetExchangeInfo(820u);
            if (freeTimeInfo != null && freeTimeInfo.lastTime > TimeManager.GetServerLocalDateTime())
            {
                string leftTime = string.Format(LangDefined.GetText("剩余{0}"), GetLeftTime(freeTimeInfo.lastTime));
            }

            bool isCanShowToggle = false;
            uint awardId = 0;
            // Cost of one paid sweep. isCanShowToggle comes back true once the free uses are gone,
            // which is when item or diamond must be chosen; awardId is not used here and is only
            // checked on click.
            int costDiamond = HotAdventureHandler.GetAwardDiamondCost(out isCanShowToggle, out awardId);
            int itemCount = (int)ItemManager.GetItemCount(ProjectDefined.GetInstance().duplicateItemId);
            string vipDes = TextDefined.GetInstance().GetDefinition("SubscribeVipDes")?.text;
            // Paid phase: shows the buy-limit text and both toggles; a cost of zero or less shows
            // "--" instead of a number.
            if (isCanShowToggle)
            {
                _limitBuyLabel.text = HotAdventureHandler.GetLimiBuyTimesString();
                if (costDiamond <= 0)
                {
                    _diamondCostIcon.Init((byte)ItemKind.ITEM, 2u);
                    _diamondCostLabel.text = LangDefined.GetText("--");
                    ItemBtn.SetActive(true);
                    DiamondBtn.SetActive(true);
                }
                else
                {
                    _diamondCostIcon.Init((byte)ItemKind.ITEM, 2u);
                    _diamondCostLabel.text = costDiamond.ToString();
                    ItemBtn.SetActive(true);
                    DiamondBtn.SetActive(true);
                }
            }
            else
            {
                // Free phase: both toggles are hidden, so the saved mode has no visible effect
                // until the free uses run out.
                _lastFreeTimesLabel.text = HotAdventureHandler.GetLimitFreeTimesString();
                _diamondCostLabel.text = LangDefined.GetText("免费");
                ItemBtn.SetActive(false);
                DiamondBtn.SetActive(false);
            }

            //道具icon
            _itemCostIcon.Init((byte)ItemKind.ITEM, ProjectDefined.GetInstance().duplicateItemId);

            // One item per sweep against the stock: 7 owned gives "1/7", 0 owned gives "1/0".
            _itemCostLabel.text = string.Format("{0}/{1}", 1, itemCount);


            // Exactly one check mark is lit, matching _useItem.
            ItemChooseToggleSelcet.SetActive(_useItem);
            DiamondChooseToggleSelcet.SetActive(!_useItem);

            // Only one of the paid-limit and free-count labels is visible at a time.
            _limitBuyLabel.gameObject.SetActive(isCanShowToggle);
            _lastFreeTimesLabel.gameObject.SetActive(!isCanShowToggle);
            _desLabel.text = vipDes;

            // isCanShowToggle is passed on as RefreshButton's free-finished flag.
            RefreshButton(isCanShowToggle);

            // When activated, the pay shortcut is replaced by the completed marker.
            var isActivited = HotAdventureHandler.IsActivited();
            _Activied.SetActive(isActivited);
            _goToActivieBtn.SetActive(!isActivited);
        }

        /// <summary>
        /// isFreeFinish is the isCanShowToggle value. Item mode only applies once free uses are
        /// spent. Otherwise the button is shown only while the paid and free uses left, summed,
        /// are positive, as in ClickFastClickBtn.
        /// </summary>
        void RefreshButton(bool isFreeFinish)
        {
            // Diamond mode, or still in the free phase: visibility depends on uses left. For
            // example, 0 paid + 2 free = 2 keeps the button, while 0 + 0 hides it.
            if (!_useItem || !isFreeFinish)
            {
                _cdBtnLabel.text = LangDefined.GetText("快速挑战");
                if (HotAdventureHandler.GetLimiBuyTimes(true) + HotAdventureHandler.GetLimitFreeTimes(true) <= 0)
                {
                    _fastFightBtn.SetActive(false);
                    return;
                }
                else
                {
                    _fastFightBtn.SetActive(true);
                    return;
                }
            }
            else
            {
                _cdBtnLabel.text = LangDefined.GetText("快速挑战");
                // Item mode after the free uses are spent: only the item stock matters, not the
                // use counters.
                if (ItemManager.GetItemCount(ProjectDefined.GetInstance().duplicateItemId) > 0)
                {
                    _fastFightBtn.SetActive(true);
                    return;
                }
                else
                {
                    _fastFightBtn.SetActive(false);
                    return;
                }
            }
        }

        /// <summary>
        /// A stored 1 means item mode. Any other value means diamond mode, including the 2 written
        /// by OnClickSelcetDiamond or an unset pref.
        /// </summary>
        private void ReadUseItemSetting()
        {
            int isUserItem;
            HotfixPlayerPrefsUtil.GetFastFightIsUseItem(out isUserItem);
            if (isUserItem == 1)
            {
                _useItem = true;
            }
            else
            {
                _useItem = false;
            }
        }

        /// <summary>
        /// Formats the time until endTime on the server clock in two units. Over one day gives days
        /// and hours; otherwise, if the Hours component is above 1, it gives total hours and
        /// minutes; else total minutes and seconds. Because the test is Hours &gt; 1, 1h30m lands
        /// in the last branch as 90 minutes 0 seconds, and exactly one day (TotalDays == 1) lands
        /// there too, as 1440 minutes.
        /// </summary>
        static string GetLeftTime(DateTime endTime)
        {
            TimeSpan timeSpan = endTime - TimeManager.GetServerLocalDateTime();
            if (timeSpan.TotalDays > 1)
            {
                return string.Format(LangDefined.GetText("{0}天{1}小时"), (int)timeSpan.TotalDays, timeSpan.Hours);
            }
            else
            {
                if (timeSpan.Hours > 1)
                {
                    return string.Format(LangDefined.GetText("{0}小时{1}分"), (int)timeSpan.TotalHours, timeSpan.Minutes);
                }
                else
                {
                    return string.Format(LangDefined.GetText("{0}分{1}秒"), (int)timeSpan.TotalMinutes, timeSpan.Seconds);
                }
            }
        }

        /// <summary>
        /// Paid path: checks the blue-diamond balance against costCount before asking for
        /// confirmation; nothing further happens here if the check fails.
        /// </summary>
        private void DiamondFastChallenge(int costCount)
        {
            if (CostManager.VerifyBlueDiamond((uint)costCount))
            {
                UIManager.ShowAlert("DefaultConfirmAlertPanel", LangDefined.GetText(string.Format("本次快速需消耗{0}{1}，获得两小时副本收益，是否确定？", costCount, Dalnoro.Enums.ItemFixedName.BlueDiamond)),
                    p =>
                    {
                        // The VIP activity info is fetched at confirm time and sent with the
                        // sweep; mode 1 marks the diamond path, where free uses 0 and item uses 2.
                        Dalnoro.App.Activity.ActivityInfo vipInfo;
                        HotfixActivityManager.activityQuickChallengeHandler.GetLimitFreeTimes(out vipInfo);
                        HotAdventureHandler.SweptAwayLevelNew(DuplicateManager.adventureHandler, _levelDefinition.sectionId, _levelDefinition.difficulty, _levelDefinition.id, 1, 1, vipInfo);
                    }, null, _levelDefinition);
            }
        }
        /// <summary>
        /// Item path: there is no confirmation dialog. The sweep is sent at once if at least one
        /// item is owned; otherwise a floating tip is shown.
        /// </summary>
        private void ItemFastChallenge()
        {
            if (ItemManager.GetItemCount(ProjectDefined.GetInstance().duplicateItemId) > 0)
            {
                Dalnoro.App.Activity.ActivityInfo vipInfo;
                HotfixActivityManager.activityQuickChallengeHandler.GetLimitFreeTimes(out vipInfo);
                HotAdventureHandler.SweptAwayLevelNew(DuplicateManager.adventureHandler, _levelDefinition.sectionId, _levelDefinition.difficulty, _levelDefinition.id, 1, 2, vipInfo);
            }
            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("道具数量不足，无法进行快速挑战！"), 1);
            }
        }
        /// <summary>
        /// Free path: always asks for confirmation, then sweeps with mode 0.
        /// </summary>
        private void FreeFastChallenge()
        {
            UIManager.ShowAlert("DefaultConfirmAlertPanel", LangDefined.GetText("本次快速挑战免费，获得两小时副本收益，是否确定？"),
                    p =>
                    {
                        Dalnoro.App.Activity.ActivityInfo vipInfo;
                        HotfixActivityManager.activityQuickChallengeHandler.GetLimitFreeTimes(out vipInfo);
                        HotAdventureHandler.SweptAwayLevelNew(DuplicateManager.adventureHandler, _levelDefinition.sectionId, _levelDefinition.difficulty, _levelDefinition.id, 1, 0, vipInfo);
                    }, null, _levelDefinition);
        }

        /// <summary>
        /// Repeats RefreshInfo's cost query, so the decision uses current counts rather than what
        /// is on screen.
        /// </summary>
        private void ClickFastClickBtn(GameObject go)
        {
            bool isCanShowToggle = false;
            uint awardId = 0;
            int costDiamond = HotAdventureHandler.GetAwardDiamondCost(out isCanShowToggle, out awardId);

            int fastFightCount = HotAdventureHandler.GetLimiBuyTimes(true) + HotAdventureHandler.GetLimitFreeTimes(true);
            // Item mode applies only when it is saved and the free uses are spent. It skips the
            // use-count check below and depends on item stock alone.
            if (_useItem && isCanShowToggle)
            {
                ItemFastChallenge();
            }
            else
            {
                // Paid and free counts are summed as in RefreshButton, so a button still visible
                // with no uses left falls through to the tip below.
                if (fastFightCount > 0)
                {
                    if (isCanShowToggle)
                    {
                        // A zero cost is only logged, and the diamond call still goes ahead when
                        // awardId is set. A zero awardId is logged and no sweep is sent.
                        if (costDiamond == 0)
                        {
                            Debug.LogError("非免费，costCount不应该等于0");
                        }

                        if (awardId == 0)
                        {
                            Debug.LogError("awardId没有配置");
                        }
                        else
                        {

                            DiamondFastChallenge(costDiamond);
                        }
                    }
                    else
                    {

                        FreeFastChallenge();
                    }

                }
                else
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("挑战次数使用完毕，无法进行快速挑战！"), 1);
                }
            }
        }

        void OnClickGoTo(GameObject go)
        {
            UIManager.ShowModule("PayPanel", 2);
        }

        /// <summary>
        /// 点击道具toggle
        /// </summary>
        /// <param name="go"></param>
        void OnClickSelectItem(GameObject go)
        {
            _useItem = true;
            // Saved as 1, which ReadUseItemSetting reads as item mode, then redrawn so the check
            // marks and the button update.
            HotfixPlayerPrefsUtil.SetFastFightIsUseItem(1);
            RefreshInfo();
        }

        void OnClickSelcetDiamond(GameObject go)
        {
            _useItem = false;
            // Saved as 2, which is read back as diamond mode because only 1 means item.
            HotfixPlayerPrefsUtil.SetFastFightIsUseItem(2);
            RefreshInfo();
        }
        /// <summary>
        /// Sweep result: clears the flag that would otherwise block RefreshInfo, then redraws.
        /// </summary>
        void OnAdventureSwpet(DuplicateAutoPlayInfo info)
        {
            _IsReqExchange = false;
            RefreshInfo();
        }
        /// <summary>
        /// Redraws only for award changes tied to sweeps: a card award in HotDuplicateCardDefined
        /// or the sweep award id. The sweep-id test sits inside the loop, so with a null or empty
        /// card list nothing is redrawn, even for that id.
        /// </summary>
        void OnAwardTimeInfoRefresh(AwardTimesInfo info)
        {
            if (info == null || info.definition == null)
            {
                return;
            }
            bool isDirty = false;
            List<DuplicateCardDefinition> temp = HotDuplicateCardDefined.list;
            if (temp != null && temp.Count > 0)
            {
                for (int i = 0; i < temp.Count; i++)
                {
                    if (temp[i].awardId == info.definition.id || info.definition.id == HotProjectDefined.duplicateSweepAwardId)
                    {
                        isDirty = true;
                        break;
                    }
                }
            }
            if (isDirty)
            {
                RefreshInfo();
            }
        }
        void OnRequestAutoPlayInfo()
        {
            RefreshInfo();
        }
        /// <summary>
        /// Default value only; ReadUseItemSetting overwrites it on every Init.
        /// </summary>
        private bool _useItem = true;
        //道具icon
        private GameObject ItemBtn;
        //道具选中
        private GameObject ItemChooseToggleSelcet;
        //钻石icon
        private GameObject DiamondBtn;
        //钻石选中
        private GameObject DiamondChooseToggleSelcet;
    }
}
