/*
 * A popup that previews the rewards of a time-limited boss privilege and lets the player buy it.
 * Init takes an object array holding an ActivityInfo and a list of PilePrizeInfo. RefreshAward
 * flattens every prize step's awards, merges duplicate ids, sorts them by quality and shows the
 * highest step target in the tip. RefreshStare shows the activated marker or the buy button with
 * its local price. A buy click is throttled to once per 5 seconds, listens for the join event and
 * requests a join. The matching join event then starts the payment. A server push that opens this
 * privilege hides the panel.
 */
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    using System;
    using UnityEngine;
    using Dalnoro.Defined;
    using Dalnoro.App.UI;
    using Dalnoro.Mount;
    using System.Collections.Generic;
    using Qingame;
    using Dalnoro.App.Activity;
    using Dalnoro.App.TimeDate;
    using Dalnoro.App.Utils;
    using Dalnoro.Enums;

    public class ActivityTimeLimitBossActivationPanel : IGameHotFixPanelInterface
    {
        private GameObject ActivityTimeLimitBossActivationItem;
        private AwardPreviewList _awardSv;
        private GameObject _buyButton;
        private GameObject _activation;
        private UILabel _costLabel; // 购买费用
        private UILabel _tipsLabel; // 提示语
        private UILabel _titleLabel;

        private PrefabMount _prefabMount;

        /// <summary>
        /// MinValue makes the first click always pass the 5-second check.
        /// </summary>
        private DateTime _lastClickTime = DateTime.MinValue;

        public override void Awake()
        {
            maskClickClose = true;
            _prefabMount = transform.GetComponent<PrefabMount>();
            ActivityTimeLimitBossActivationItem = _prefabMount.GetGameObject("ActivityTimeLimitBossActivationItem");
            _awardSv = transform.Find("ScrollView").AddComponent<AwardPreviewList>();

            UIGrid _grid = _awardSv.transform.Find("Grid").GetComponent<UIGrid>();
            // The layout comes from the Grid's UIGrid when present, and a maxPerLine of 0 is
            // treated as one per line; for example, a grid with maxPerLine 3 lays out three items
            // per line.
            if (_grid != null)
            {
                if (_grid.maxPerLine == 0)
                    _awardSv.ConfigScrollView(ActivityTimeLimitBossActivationItem, ArrangeDirection.VERTICAL,
                        _grid.cellWidth, _grid.cellHeight, 0, 1, false);
                else
                    _awardSv.ConfigScrollView(ActivityTimeLimitBossActivationItem, ArrangeDirection.VERTICAL,
                        _grid.cellWidth, _grid.cellHeight, 0, _grid.maxPerLine, false);
            }
            else
            {
                // Without a UIGrid, the list falls back to cells of 240 by 130 with one per line.
                _awardSv.ConfigScrollView(ActivityTimeLimitBossActivationItem, ArrangeDirection.VERTICAL, 240, 130, 0, 1, false);
            }

            UIUtil.UpdatePanelOrder(_awardSv.transform.GetComponent<UIPanel>(), 1);

            _tipsLabel = transform.Find("TipsLabel").GetComponent<UILabel>();
            _buyButton = transform.Find("BuyButton").gameObject;
            _costLabel = _buyButton.transform.Find("Label").GetComponent<UILabel>();
            _titleLabel = transform.Find("TitleLabel").GetComponent<UILabel>();
            _activation = transform.Find("Activation").gameObject;
        }

        private bool _isWaitBuy;
        private ActivityInfo _carnivalInfo;
        private List<PilePrizeInfo> _superInfos;
        public override void Init(System.Object obj = null, bool isResume = false)
        {
            // Clearing the wait flag stops a purchase left pending from an earlier opening from
            // starting a payment.
            _isWaitBuy = false;
            // Fields persist across calls, so input that is not an object array keeps the activity
            // and prize list from the previous Init.
            if (obj is object[])
            {
                object[] ps = obj as object[];
                _carnivalInfo = ps[0] as ActivityInfo;
                _superInfos = ps[1] as List<PilePrizeInfo>;
            }
            RefreshAward();
            RefreshStare();
        }

        #region view刷新
        private void RefreshAward()
        {
            if (_superInfos != null)
            {
                // Tracks the largest stepMax; for example, steps of 1000, 5000 and 3000 make the
                // tip show 5000, formatted by ShowCostNum.
                long max = 0;
                List<AwardInfoDefinition> dataList = new List<AwardInfoDefinition>();
                for (int i = 0; i < _superInfos.Count; i++)
                {
                    var info = _superInfos[i];
                    var definition = info.Definition;
                    // Each prize definition's getList.list must be non-null.
                    for (int j = 0; j < definition.getList.list.Count; j++)
                    {
                        dataList.Add(definition.getList.list[j]);
                    }

                    if (max < definition.stepMax)
                    {
                        max = definition.stepMax;
                    }
                  
                }
                _tipsLabel.text = string.Format(LangDefined.GetText("注:伤害达到{0}后才可获得全部奖励"), TextUtil.ShowCostNum(max));
                // When _superInfos is null, neither the tip nor the list is touched.
                _awardSv.Init(MergeRepeat2(dataList));
            }
        }

        /// <summary>
        /// Merges awards by id, keeping order of first appearance, and then sorts by descending
        /// item quality. For example, [A×2, B×1, A×3] becomes [A×5, B×1] before sorting. The
        /// first-seen type is kept for each id. Returns null for null input.
        /// </summary>
        private static List<AwardPreviewItemInfo> MergeRepeat2(List<AwardInfoDefinition> list)
        {
            if (list == null)
            {
                return null;
            }
            Dictionary<uint, AwardPreviewItemInfo> map = new Dictionary<uint, AwardPreviewItemInfo>();
            List<AwardPreviewItemInfo> mergeList = new List<AwardPreviewItemInfo>();
            for (int i = 0; i < list.Count; i++)
            {
                AwardInfoDefinition info = list[i];
                AwardPreviewItemInfo itemInfo;
                if (map.TryGetValue(info.id, out itemInfo))
                {
                    // Counts are added to the copy made below, never to the caller's definitions.
                    itemInfo.def.count += info.count;
                }
                else
                {
                    itemInfo = new AwardPreviewItemInfo()
                        {
                            def = new AwardInfoDefinition()
                                {
                                    id = info.id,
                                    type = info.type,
                                    count = info.count
                                }
                        };
                    map[info.id] = itemInfo;
                    mergeList.Add(itemInfo);
                }

            }
            mergeList.Sort((AwardPreviewItemInfo a, AwardPreviewItemInfo b) =>
            {
                var aItem = ItemDefined.GetInstance().GetItemDefinition(a.def.id);
                var bItem = ItemDefined.GetInstance().GetItemDefinition(b.def.id);
                // Pairs with an unknown item definition compare equal; List.Sort is not stable, so
                // their final order is not fixed.
                if (aItem == null || bItem == null) return 0;
                // Higher quality sorts first: if b has quality 5 and a has 3, the result is 2 and
                // b goes before a.
                return (int)(bItem.quality - aItem.quality);
            });
            return mergeList;
        }


        private void RefreshStare()
        {
           
            if (_carnivalInfo == null)
            {
                _buyButton.SetActive(false);
                return;
            }

            _titleLabel.text = _carnivalInfo.definition.name;

            // Only the first child definition is used; childList must be non-empty and hold an
            // ActivityCarnivalDefinition.
            var awardDef = _carnivalInfo.definition.childList[0] as ActivityCarnivalDefinition;

            // With no award definition, neither the buy button nor the activated marker is shown.
            if (AwardDefined.GetInstance().GetAwardDefinition(awardDef.awardId) != null)
            {
                if (ActivityManager.activityCarnival.IsOpenPrivilege(_carnivalInfo.id))
                {
                    _activation.SetActive(true);
                    _buyButton.SetActive(false);
                }
                else
                {
                    _activation.SetActive(false);
                    _buyButton.SetActive(true);
                    // The price text comes from the pay definition for this award id, converted
                    // for the channel's country code.
                    _costLabel.text = PayDefined.GetInstance().GetPayConvertShow(Channel.ChannelManager.GetCountryCode(),
                                                                                 PayDefined.GetInstance().
                                                                                            GetPayDefinitionByAwardId(
                                                                                                awardDef.awardId));
                }
            }
            else
            {
                _buyButton.SetActive(false);
                _activation.SetActive(false);
            }
        }
        #endregion

        #region 关闭界面接口
        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }
        #endregion
        public override void OnDisable()
        {
            // OnJoinActivity is also detached here, so a purchase pending when the panel is
            // disabled does not start a payment later.
            UIEventListener.Get(_buyButton).onClick -= OnBuyClick;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivity;
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_buyButton).onClick += OnBuyClick;
            // OnJoinActivity is not attached here; it is added only when a buy is requested.
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
        }

        private void OnServicePushActivityChange(uint id, bool arg2)
        {
            // Needs Init to have set _carnivalInfo.
            if (id == _carnivalInfo.id && ActivityManager.activityCarnival.IsOpenPrivilege(_carnivalInfo.id))
            {
                UIManager.HideModule(HotfixUIModuleName.ActivityTimeLimitBossActivationPanel,true);
            }
        }

        #region 响应view时间
        // 点击购买按钮
        private void OnBuyClick(GameObject go)
        {
            // An already activated privilege gives a tip and sends no request.
            if (ActivityManager.activityCarnival.IsOpenPrivilege(_carnivalInfo.id))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("已激活"));
                return;
            }

            // The window counts from the last accepted click: with an accepted click at 0s, a
            // click at 3s is refused, and _lastClickTime stays at 0s.
            if ((TimeManager.GetServerLocalDateTime() - _lastClickTime).TotalSeconds < 5)
            {

                UIManager.ShowFloatTips(LangDefined.GetText("购买过于频繁"));
                return;
            }
            _lastClickTime = TimeManager.GetServerLocalDateTime();

            var awardDef = _carnivalInfo.definition.childList[0] as ActivityCarnivalDefinition;
            
            _isWaitBuy = true;
            // Removing before adding keeps repeated clicks from stacking the handler, since
            // removing a handler that is not attached does nothing.
            ActivityManager.OnJoinActivityEvent -= OnJoinActivity;
            ActivityManager.OnJoinActivityEvent += OnJoinActivity;

            ActivityManager.ReqJoinActivity(_carnivalInfo.id, awardDef.subId, (int)awardDef.awardId);
        }

        private void OnJoinActivity(uint activityId, uint arg2, string arg3, int? arg4)
        {
            // Join events for other activities, or with no buy pending, are ignored.
            if (activityId == _carnivalInfo.id && _isWaitBuy)
            {
                // Detaching and clearing the flag before paying stops a second join event from
                // starting another payment.
                ActivityManager.OnJoinActivityEvent -= OnJoinActivity;
                _isWaitBuy = false;

                Channel.ChannelManager.PaySend(
                    (_carnivalInfo.definition.childList[0] as ActivityCarnivalDefinition).awardId);
            }
        }

        #endregion

        public override void Start()
        {
        }
    }
}
