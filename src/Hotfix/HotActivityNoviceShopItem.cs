/*
 * Replaces methods of ActivityNoviceShopItem, reaching its private fields by name through
 * ClassPrivateTool. It lays out a shop entry's reward icons two per row, gates a purchase by
 * activity state, unlock day, claim record and costs, and shows an unlock-day label on the button.
 * Awake and RefreshButton run the wrapped behaviour first and then adjust the view. OnPayClick
 * passes entries with a nonzero awardExtendId back to the wrapped handler and asks to confirm an
 * exchange for the rest. The paid-purchase helpers OnJoinActivityEvent and OnCost take no item
 * argument, so they act on the static Source instance.
 */
using System;
using System.Collections.Generic;
using wxb;
using Dalnoro.App.Activity;
using Dalnoro.App.Property;
using Dalnoro.App.User;
using Dalnoro.App.Version;
using Dalnoro.Channel;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Mount;
using UnityEngine;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(ActivityNoviceShopItem))]
    [AutoInitAndRelease]
    class HotActivityNoviceShopItem
    {
        /// <summary>
        /// Each __Hotfix_ field is invoked inside the matching replacement to run the replaced
        /// method's body, so the base setup is done before the changes that follow it.
        /// </summary>
        static wxb.Hotfix __Hotfix_Awake;
        /// <summary>
        /// Item instance read by OnCost and OnJoinActivityEvent, which have no item parameter, and
        /// by SetPaySend for _payInfo.
        /// </summary>
        public static ActivityNoviceShopItem Source;
        static wxb.Hotfix __Hotfix_OnPayClick;
        static wxb.Hotfix __Hotfix_RefreshButton;

        [ReplaceFunction]
        static void Awake(ActivityNoviceShopItem source)
        {
            __Hotfix_Awake.Invoke(source);
            // Moves the object held in _itemIcon under the pay button's transform, so it follows
            // the button; both fields must already be filled by the wrapped Awake.
            GameObject _soldOutCoverSprite = (GameObject)ClassPrivateTool.GetPrivateField(source, "_itemIcon");
            UIWidget widget = (UIWidget)ClassPrivateTool.GetPrivateField(source, "_payButton");
            _soldOutCoverSprite.transform.parent = widget.transform;

            // Passes the scroll view's UIPanel with 1 to UIUtil.UpdatePanelOrder after the base
            // Awake has run.
            UIUtil.UpdatePanelOrder(((UIScrollView)ClassPrivateTool.GetPrivateField(source, "_sv")).GetComponent<UIPanel>(), 1);
        }

        [ReplaceFunction]
        static void RefreshItemList(ActivityNoviceShopItem source)
        {
            AwardDefinition _awardDef = (AwardDefinition)ClassPrivateTool.GetPrivateField(source, "_awardDef");
            ListCache<CommonIcon> _itemList = (ListCache<CommonIcon>)ClassPrivateTool.GetPrivateField(source, "_itemList");
            UIGrid _grid = (UIGrid)ClassPrivateTool.GetPrivateField(source, "_grid");
            UIScrollView _sv = (UIScrollView)ClassPrivateTool.GetPrivateField(source, "_sv");
            // i is declared outside the loop so that afterwards it holds the number of icons in
            // use. With no award definition it stays 0, and the trailing loop hides every cached
            // icon.
            int i = 0;
            if (_awardDef != null)
            {
                for (i = 0; i < _awardDef.reward.Count; i++)
                {
                    AwardInfoDefinition def = _awardDef.reward[i];
                    CommonIcon ci = null;
                    // Icons are reused by index. A new one is taken from the icon pool only when
                    // there are more rewards than cached icons, so the cache grows but never
                    // shrinks.
                    if (i >= _itemList.Count)
                    {
                        ci = GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
                        _itemList.Add(ci);
                    }
                    else
                    {
                        ci = _itemList[i];
                        ci.gameObject.SetActive(true);
                    }
                    ci.isTrigger = true;
                    ci.SetSize(100, 100, false);
                    // Reused icons already carry TwoDragScrollView, so it is added only once per
                    // icon.
                    if (ci.GetComponent<TwoDragScrollView>() == null)
                        ci.AddComponent<TwoDragScrollView>();
                    // Lays icons out two per row on a 112-unit grid: i=0 at (0,0), i=1 at (112,0),
                    // i=2 at (0,-112), i=3 at (112,-112).
                    ci.transform.localPosition = new Vector3(112 * (i % 2), -112 * (i / 2));
                    UIUtil.UpdateIconShow(ci, def.id, def.type, def.count, false, ci.gameObject, TipsTriggerType.Long, 2);
                }
                // With an odd count the last icon sits alone in its row and is moved to x=56,
                // halfway between the two columns. With 3 rewards the third icon moves from
                // (0,-112) to (56,-112).
                if (_awardDef.reward.Count % 2 == 1)
                {
                    Vector3 v = _itemList[_awardDef.reward.Count - 1].transform.localPosition;
                    _itemList[_awardDef.reward.Count - 1].transform.localPosition = new Vector3(56f, v.y, 0);
                }

                // Resets the scroll view only after every icon is placed, so it starts at the top
                // of the new layout.
                _sv.ResetPosition();

            }

            // Hides cached icons past the reward count. For example, 5 cached icons and 3 rewards
            // hide indices 3 and 4.
            for (int j = i; j < _itemList.Count; j++)
            {
                _itemList[j].gameObject.SetActive(false);
            }
        }
        static void OnCost(object obj)
        {
            // obj must be a boxed uint award id, because the unboxing cast throws for any other
            // type. An id of 0 sends nothing.
            uint payAwardId = (uint)obj;
            if (payAwardId != 0)
            {
                // The pay attempt is recorded and the button refreshed before
                // ChannelManager.PaySend is called.
                SetPaySend(Source);
                ChannelManager.PaySend(payAwardId);
                
            }
        }
        /// <summary>
        /// Records the attempt with ActivityPayInfoList.TryPay for the activity definition id and
        /// the sub id, then calls the item's private RefreshButton so the button reflects the new
        /// pay state.
        /// </summary>
        private static void SetPaySend(ActivityNoviceShopItem source)
        {
            ActivityInfo _activityInfo = (ActivityInfo)ClassPrivateTool.GetPrivateField(source, "_activityInfo");
            ActivityNoviceDefinition _actvityDef = (ActivityNoviceDefinition)ClassPrivateTool.GetPrivateField(source, "_actvityDef");
            uint _subId = Convert.ToUInt32(ClassPrivateTool.GetPrivateField(source, "_subId"));
            PayDefinition _payDef = (PayDefinition)ClassPrivateTool.GetPrivateField(source, "_payDef");
            ActivityPayInfo _payInfo = (ActivityPayInfo)ClassPrivateTool.GetPrivateField(Source, "_payInfo");
            ActivityPayInfoList.TryPay(_payInfo, _actvityDef.id, _subId);
            ClassPrivateTool.CallPrivateMethod(source, "RefreshButton");
        }
        private static void OnJoinActivityEvent(uint id, uint subId, string arg3, int? arg4)
        {
            ActivityInfo _activityInfo = (ActivityInfo)ClassPrivateTool.GetPrivateField(Source, "_activityInfo");
            ActivityNoviceDefinition _actvityDef = (ActivityNoviceDefinition)ClassPrivateTool.GetPrivateField(Source, "_actvityDef");
            uint _subId = Convert.ToUInt32(ClassPrivateTool.GetPrivateField(Source, "_subId"));
            PayDefinition _payDef = (PayDefinition)ClassPrivateTool.GetPrivateField(Source, "_payDef");
            ActivityPayInfo _payInfo = (ActivityPayInfo)ClassPrivateTool.GetPrivateField(Source, "_payInfo");
            // Acts only when the event's id and subId match this item's activity and sub id and a
            // pay definition exists.
            if (id == _activityInfo.id && _subId == subId && _payDef != null)
            {
                // On the two platform ids checked, the pay cue is built for the channel country
                // code and shown in a confirm alert that hands _payDef.awardId to OnCost. On any
                // other platform OnCost runs at once.
                if (OperatePlatform.GetCurrent() == "qin" || OperatePlatform.GetCurrent() == "qin_review")
                {
                    string str = PayDefined.GetInstance().GetPayCue(ChannelManager.GetCountryCode(), _payDef);
                    // When VersionManager.isCloseVip is set and awardExtendId is 801, the cue is
                    // built with an extra localized label.
                    if (VersionManager.isCloseVip && _actvityDef.awardExtendId == 801)
                    {
                        str = PayDefined.GetInstance().GetPayCue(ChannelManager.GetCountryCode(), _payDef, LangDefined.GetText("礼包"));
                    }
                    // SetPaySend runs here before the alert is shown, and OnCost runs it again if
                    // the player confirms.
                    SetPaySend(Source);
                    UIManager.ShowAlert("DefaultConfirmAlertPanel", str, OnCost, null, _payDef.awardId);
                }
                else
                {
                    OnCost(_payDef.awardId);
                }
                
            }
        }
        [ReplaceFunction]
        static void OnPayClick(ActivityNoviceShopItem source, GameObject go)
        {
            ActivityInfo _activityInfo = (ActivityInfo)ClassPrivateTool.GetPrivateField(source, "_activityInfo");
            ActivityNoviceDefinition _actvityDef = (ActivityNoviceDefinition)ClassPrivateTool.GetPrivateField(source, "_actvityDef");
            uint _subId = Convert.ToUInt32(ClassPrivateTool.GetPrivateField(source, "_subId"));

            // Each check stops the click when it fails, in this order: the activity is not open,
            // the unlock day is not reached, the sub id is already claimed.
            if (ActivityManager.GetActivityOpenState(_activityInfo) != ActivityOpenState.Open)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"), 1f);
                return;
            }

            // step is compared with the definition's day. For day 3, a step of 2 shows the day-3
            // tip and a step of 3 passes.
            if (_actvityDef.day > _activityInfo.step)
            {
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("第{0}天开放购买"), _actvityDef.day), 1f);
                return;
            }

            // A sub id already present in getAwardDict counts as claimed, so the click is dropped
            // with no tip.
            if (_activityInfo.getAwardDict.ContainsKey(_subId))
                return;
            ActivityPayInfo _payInfo = (ActivityPayInfo)ClassPrivateTool.GetPrivateField(source, "_payInfo");
            // Entries with a nonzero awardExtendId go to the wrapped handler. Entries with 0
            // continue below as exchanges paid with cost items.
            if (_actvityDef.awardExtendId != 0)
            {
                __Hotfix_OnPayClick.Invoke(source, go);
                return;
            }

            List<AwardInfoDefinition> costList = ((AwardDefinition)ClassPrivateTool.GetPrivateField(source, "_awardDef")).cost;
            // The first cost entry that is not covered stops the click. Limited items open a
            // source panel through CostManager.ShowGetPanel, with a tip if that returns false.
            // Equipment shows only the tip. Other cost types are not checked.
            for (int i = 0; i < costList.Count; i++)
            {
                AwardInfoDefinition item = costList[i];
                if (item.type == AwardType.DaojuLimited)
                {
                    if (item.count > ItemManager.GetItemCount(item.id))
                    {
                        if (!CostManager.ShowGetPanel(item.id))
                        {
                            UIManager.ShowFloatTips(LangDefined.GetText("消耗资源不足,无法兑换"), 1f);
                        }
                        return;
                    }
                }
                else if (item.type == AwardType.Equipment)
                {
                    int _curCount = EquipManager.GetEquipCount(item.id);
                    if (item.count > _curCount)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("消耗资源不足,无法兑换"), 1f);
                        return;
                    }
                }
            }

            // Once all costs pass, confirming calls ActivityManager.ReqGetActivityAward with the
            // activity id and sub id captured above.
            UIManager.ShowAlert("DefaultConfirmAlertPanel", LangDefined.GetText("是否确认购买"), (obj) =>
            {
                ActivityManager.ReqGetActivityAward(_activityInfo.id, _subId);
            }, null);
        }

        [ReplaceFunction]
        static long GetLockCountDown(ActivityNoviceShopItem source)
        {
            ActivityNoviceDefinition _actvityDef = ClassPrivateTool.GetPrivateField(source, "_actvityDef") as ActivityNoviceDefinition;
            ActivityInfo _activityInfo = ClassPrivateTool.GetPrivateField(source, "_activityInfo") as ActivityInfo;
            if (_activityInfo != null && _actvityDef != null)
            {
                // Returns 1 while the definition's day is ahead of the activity step and 0
                // otherwise, including when either field is missing. It works as a lock flag
                // rather than a time.
                return _actvityDef.day > _activityInfo.step ? 1 : 0;
            }
            return 0;
        }

        [ReplaceFunction]
        static void RefreshButton(ActivityNoviceShopItem source)
        {
            // After the wrapped refresh, _timeLimitLabel is overridden: while locked it is shown
            // with the unlock day, and otherwise it is hidden.
            __Hotfix_RefreshButton.Invoke(source);
            long count = source.GetLockCountDown();
            UILabel _timeLimitLabel = ClassPrivateTool.GetPrivateField(source, "_timeLimitLabel") as UILabel;
            if (count > 0)
            {
                _timeLimitLabel.gameObject.SetActive(true);
                ActivityNoviceDefinition _actvityDef = ClassPrivateTool.GetPrivateField(source, "_actvityDef") as ActivityNoviceDefinition;
                // If the definition is missing, the label is still shown but keeps its current
                // text.
                if (_actvityDef != null)
                {
                    _timeLimitLabel.text = string.Format(LangDefined.GetText("累计登录第{0}天"), _actvityDef.day);
                }
            }
            else
            {
                _timeLimitLabel.gameObject.SetActive(false);
            }
        }

    }
}
