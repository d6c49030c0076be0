/*
 * Drives one day's entry in a login-reward activity list. Init stores the day's
 * ActivityLoginDayInfo, and RefreshUI draws the first award into a lazily created CommonIcon and
 * sets the claim buttons. OnEnable and OnDisable attach and detach the icon and get-button clicks
 * and the static ActivityManager award event. A click either claims directly or, when the
 * activity's step is still below this entry's day, goes through an award-limit and blue-diamond
 * cost check before requesting the award with step + 1 and "sign". Info must be set through Init
 * before RefreshUI runs or any click or award event arrives, since every handler dereferences it.
 */
using System.Collections.Generic;

using Dalnoro.App.Activity;
using Dalnoro.App.Award;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivitySevenDayLoginNewItem : IGameHotFixItemInterface
    {
        private GameObject _icon;
        /// <summary>
        /// Optional children are looked up with ?. in Awake and stay null when absent, so every use
        /// of them is null-checked.
        /// </summary>
        private GameObject _singIcon;
        private GameObject _gift;
        /// <summary>
        /// Created on the first RefreshUI that has a getList and reused on later refreshes.
        /// </summary>
        private CommonIcon _commonIcon;
        private UILabel _itemNameLabel;
        private UILabel _itemNumLabel;
        private UILabel _heroNameLabel;
        private UILabel _desLabel;
        private GameObject _getButton;
        private GameObject _getedButton;
        /// <summary>
        /// Highlight shown only while the award is unclaimed and either step has reached this day
        /// or CanGet passes.
        /// </summary>
        private GameObject _selectBound;
        private UILabel _dayLabel;

        /// <summary>
        /// Null until Init; the click, event and refresh paths all read it without a null check.
        /// </summary>
        public ActivityLoginDayInfo Info = null;

        public override void Awake()
        {
            // Nodes fetched without ?. (Icon, Gift, DesLabel, both buttons, SelectSprite) are
            // required, because dereferencing a failed Find throws here.
            _dayLabel = transform.Find("Label")?.GetComponent<UILabel>();
            _icon = transform.Find("Icon").gameObject;
            _gift = _icon.transform.Find("Gift").gameObject;
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _getButton = transform.Find("GetButton").gameObject;
            _getedButton = transform.Find("GetedButton").gameObject;
            _selectBound = transform.Find("SelectSprite").gameObject;
            _itemNameLabel = _icon.transform.Find("SingleItem/NameLabel")?.GetComponent<UILabel>();
            _itemNumLabel = _icon.transform.Find("SingleItem/NumLabel")?.GetComponent<UILabel>();
            _singIcon = _icon.transform.Find("SingIcon")?.gameObject;
            _heroNameLabel = transform.Find("HeroName")?.GetComponent<UILabel>();
        }

        /// <summary>
        /// Only stores the info; the caller must call RefreshUI afterwards to draw it.
        /// </summary>
        public void Init(ActivityLoginDayInfo info)
        {
            Info = info;
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Mirrors OnEnable so repeated enable cycles never stack duplicate handlers on the
            // static event or the listeners.
            UIEventListener.Get(_icon).onClick -= OnIconClick;
            UIEventListener.Get(_getButton).onClick -= OnGetClick;
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_icon).onClick += OnIconClick;
            UIEventListener.Get(_getButton).onClick += OnGetClick;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
        }

        private void OnIconClick(GameObject go)
        {
            // Several awards open the preview panel; zero or one award makes the icon act like the
            // get button.
            var list = Info.activityDef.getList.list;
            if (list.Count > 1)
            {
                UIManager.ShowModule("AwardPreviewPanel", GetPreviewInfo(list));
            }
            else
            {
                OnGetClick(go);
            }
        }

        private static AwardPreviewInfo GetPreviewInfo(List<AwardInfoDefinition> list)
        {
            // Both award flags are false and the title comes from the language table.
            return new AwardPreviewInfo { hasGetAward = false, canGetAward = false, titleText = LangDefined.GetText("登录礼包"), list = list };
        }

        public void RefreshUI()
        {
            // Button state is updated even when getList is null, in which case the icon and labels
            // keep their earlier content.
            SetButtonState();
            if (_commonIcon != null)
            {
                // Clears the number text on a reused icon before it is redrawn.
                _commonIcon.numLabel = string.Empty;
            }
            if (Info.activityDef.getList != null)
            {
                if (_dayLabel != null)
                {
                    _dayLabel.text = Info.activityDef.des;
                }
                _icon.SetActive(true);

                // Only the first award is drawn, so getList.list must hold at least one entry.
                var award = Info.activityDef.getList.list[0];
                if (_heroNameLabel != null)
                {
                    _heroNameLabel.gameObject.SetActive(false);
                }
                _icon.SetActive(true);
                // First refresh builds a 64x64 icon with isTrigger off; later refreshes Clear and
                // reuse it.
                if (_commonIcon == null)
                {
                    _commonIcon = AssetManager.AddUIComponent<CommonIcon>(_icon);
                    _commonIcon.SetSize(64, 64, false);
                    _commonIcon.isTrigger = false;
                }
                else
                {
                    _commonIcon.Clear();
                }
                _gift.SetActive(false);
                UIUtil.UpdateIconShow(_commonIcon, award.id, award.type, award.count, false, _icon, Dalnoro.Enums.TipsTriggerType.OnlyPreview, 2);
                if (_itemNumLabel != null)
                {
                    // The count goes through the language table's "x{0}" format, so a count of 5
                    // becomes "x5".
                    _itemNumLabel.text = string.Format(LangDefined.GetText("x{0}"), award.count);
                }
                if (_itemNameLabel != null)
                {
                    _itemNameLabel.text = UIUtil.GetPropertyName(award.id, award.type);
                }
            }
        }

        private void OnGetClick(GameObject go)
        {
            Debug.Log("Click");

            // Without a definition there is nothing to claim, so the click is ignored.
            if (Info.activityDef == null)
            {
                return;
            }

            // Already claimed: a float tip is shown and no request is sent.
            if (ActivityManager.IsGetAwardOver(Info.activityInfo, Info.activityDef))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("奖励已领取"));
                return;
            }

            // Step below this day selects the paid path; otherwise the free claim at the end runs.
            if (Info.activityInfo.step < Info.activityDef.day)
            {
                // CanGet returns false when awardId is missing or unresolved, so inside this
                // branch the awardId lookup below is expected to succeed.
                if (CanGet())
                {
                    AwardDefinition award = null;
                    string str;
                    if (Info.activityDef.passHotData.TryGetValue("awardId", out str))
                    {
                        var awardId = str.ToUInt32();
                        award = AwardDefined.GetInstance().GetAwardDefinition(awardId);
                        uint times = HotActivityLoginDayHandler.GetAwardTimes(Info.activityInfo.id);
                        // A limit of 0 means no cap; with limit 3 and times 3 the claim stops
                        // here.
                        if (times >= award.limit && award.limit != 0)
                        {
                            UIManager.ShowFloatTips(LangDefined.GetText("已经达到兑换最大值"));
                            return;
                        }
                        // The cost is looked up for the next attempt; zero cost sends the sign
                        // request at once.
                        int cost = GetAwardDiamondCost(times);
                        if (cost == 0)
                        {
                            ActivityManager.ReqGetActivityAward(Info.activityInfo.id, (uint)Info.activityInfo.step + 1, "sign");
                            return;
                        }
                        // When the blue-diamond check fails the method returns without a request.
                        bool isCouldCost = Dalnoro.App.User.CostManager.VerifyBlueDiamond((uint)cost);
                        if (isCouldCost)
                        {
                            string message =
                                string.Format(LangDefined.GetText("是否消耗{0}{1},来补签?"), cost, Dalnoro.Enums.
                                ItemFixedName.BlueDiamond);
                            // The request is sent only from the confirm callback, and step + 1 is
                            // read when the callback runs.
                            UIManager.ShowAlert("DefaultConfirmAlertPanel", message, o =>
                            {
                                ActivityManager.ReqGetActivityAward(Info.activityInfo.id,
                                                                        (uint)Info.activityInfo.step + 1, "sign");
                            });
                            return;
                        }
                        return;
                    }
                }
                else
                {
                    UIManager.ShowFloatTips(Defined.LangDefined.GetText("未达到领取条件"));
                    return;
                }
            }

            // Reached when step is at or past this day: claims by the definition's id and subId
            // with no cost.
            ActivityManager.ReqGetActivityAward(Info.activityDef.id, Info.activityDef.subId);
        }

        /// <summary>
        /// When step is at or past the day this always returns true. Otherwise it needs an award
        /// definition resolved from passHotData "awardId", GetDay at least the definition's day,
        /// and claims below a nonzero limit. For example, a day of 3 with GetDay returning 2 gives
        /// false. Tips are shown only when showTips is true, and no caller here passes true.
        /// </summary>
        private bool CanGet(bool showTips = false)
        {
            if (Info.activityInfo.step < Info.activityDef.day)
            {
                ActivityInfo activity = Info.activityInfo;

                uint day = HotActivityLoginDayHandler.GetDay(activity);

                AwardDefinition award = null;
                string awardIdText;
                if (Info.activityDef.passHotData.TryGetValue("awardId", out awardIdText))
                {
                    var awardId = awardIdText.ToUInt32();
                    award = AwardDefined.GetInstance().GetAwardDefinition(awardId);
                }

                if (award == null)
                {
                    if (showTips)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("未达到领取条件"));
                    }
                    return false;
                }

                if (day < Info.activityDef.day)
                {
                    if (showTips)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("未达到领取条件"));
                    }
                    return false;
                }

                if (HotActivityLoginDayHandler.GetAwardTimes(activity.id) >= award.limit && award.limit != 0)
                {
                    if (showTips)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("未达到领取条件"));
                    }
                    return false;
                }

                return true;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Only id and subId are matched; the third argument is ignored.
        /// </summary>
        private void OnGetActivityAwardEvent(uint id, uint subId, string arg3)
        {
            if (id == Info.activityDef.id && subId == Info.activityDef.subId)
            {
                SetButtonState();
            }
        }

        private void SetButtonState()
        {
            // Claimed: swap to the claimed button and drop the highlight.
            if (ActivityManager.IsGetAwardOver(Info.activityInfo, Info.activityDef))
            {
                _getButton.gameObject.SetActive(false);
                _getedButton.gameObject.SetActive(true);
                _selectBound.SetActive(false);
            }
            else
            {
                _getedButton.gameObject.SetActive(false);
                _getButton.gameObject.SetActive(true);
                _selectBound.SetActive(Info.activityInfo.step >= Info.activityDef.day || CanGet());
            }
        }

        #region MyRegion

        public override void Start()
        {
        }

        /// <summary>
        /// Returns 0 when the award definition or activityInfo is missing. Without a usable
        /// costName it returns the count of the first cost entry with type 3, or with type 5 and id
        /// 2, and 0 if there is none. Otherwise it asks DiamondCostDefined for attempt times + 1,
        /// so two earlier claims price the third.
        /// </summary>
        private int GetAwardDiamondCost(uint times)
        {
            AwardDefinition award = null;
            string str;
            if (Info.activityDef.passHotData.TryGetValue("awardId", out str))
            {
                var awardId = str.ToUInt32();
                award = AwardDefined.GetInstance().GetAwardDefinition(awardId);
            }
            if (award == null || Info.activityInfo == null)
            {
                return 0;
            }
            if (award != null)
            {
                if (string.IsNullOrEmpty(award.costName) || !DiamondCostDefined.GetInstance().HasField(award.costName))
                {
                    for (int j = 0; j < award.cost.Count; j++)
                    {
                        if (award.cost[j].type == 3)
                        {
                            return award.cost[j].count;
                        }
                        else if (award.cost[j].type == 5 && award.cost[j].id == 2)
                        {
                            return award.cost[j].count;
                        }
                    }
                }
                else
                {
                    return (int)DiamondCostDefined.GetInstance().GetCost(award.costName, (int)(times + 1));
                }
            }
            return 0;
        }

        #endregion MyRegion
    }
}
