/*
 * Shows two purchasable unlock tiers for a doctor-lab activity, a normal one and a super one. Init
 * reads an ActivityDoctorLabData and builds each tier's reward preview from the activity's child
 * definitions. It also fills the price and description labels, hides any tier whose award
 * definition does not resolve, and lays out whichever tiers remain. A buy click passes the
 * open-state and VIP checks and a confirm alert, then sends a join request and records the chosen
 * tier in _isBuySupper and _isBuyPending. The join-result event starts the channel payment for
 * that tier's award id, and a later service push for the activity opens the success panel and
 * refreshes the buttons.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App.Award;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.Mount;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Channel;
using Dalnoro.App.Activity;
using Dalnoro.Util;
using Dalnoro.App.Util;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    public class ActivityDoctorLabUnlockPanel : IGameHotFixPanelInterface
    {
        private GameObject _nomalBuyBtn;
        private UILabel _normalCostLabel;
        private UILabel _normalDesLabel;
        private GameObject _normalActivation;
        
        private GameObject _superBuyBtn;
        private UILabel _superCostLabel;
        private UILabel _superDesLabel;
        private GameObject _superActivation;
        private AwardPreviewList _awardSv;
        /// <summary>
        /// Static, so every instance of the panel shares this field, as it does _normalNode,
        /// _superNode and _tweenScale; each Awake overwrites them with its own objects.
        /// </summary>
        private static AwardPreviewList _normalRewardSV;
        private GameObject _awardItemPrefab;
        private static GameObject _normalNode;
        private static GameObject _superNode;
       
        private static TweenScale _tweenScale;
        
        private ActivityDoctorLabData _data;
        /// <summary>
        /// Level captured at Init and handed to the success panel, so that panel receives the level
        /// as it was when this panel was opened.
        /// </summary>
        private uint _curLevel = 0;
        //是否购买无双录
        private bool _isBuySupper = false;
        //本次打开后是否发起过购买
        private bool _isBuyPending = false;

        public override void Awake()
        {
            _normalNode = transform.Find("Normal").gameObject;
            _superNode = transform.Find("Super").gameObject;
            // Begin creates and starts the tween on the panel root, scaling from 0.6 to 1 over
            // 0.15 seconds. It is disabled straight away so the pop-in only plays when Init resets
            // and plays it.
            _tweenScale = UITweener.Begin<TweenScale>(gameObject, 0.15f);
            _tweenScale.from = 0.6f * Vector3.one;
            _tweenScale.to = Vector3.one;
            _tweenScale.enabled = false;
            
            _nomalBuyBtn = transform.Find("Normal/BuyBtn").gameObject;
            _normalCostLabel = _nomalBuyBtn.transform.Find("Label").GetComponent<UILabel>();
            _normalActivation = transform.Find("Normal/Activation").gameObject;
            _normalDesLabel = transform.Find("Normal/Des").GetComponent<UILabel>();
            
            _superBuyBtn = transform.Find("Super/BuyBtn").gameObject;
            _superCostLabel = _superBuyBtn.transform.Find("Label").GetComponent<UILabel>();
            _superActivation = transform.Find("Super/Activation").gameObject;
            _superDesLabel = transform.Find("Super/Des").GetComponent<UILabel>();
            
            _awardItemPrefab = transform.GetComponent<PrefabMount>().GetGameObject("ActivityDoctorLabUnlockIcon");
            _awardSv = transform.Find("Super/AwardPart").AddComponent<AwardPreviewList>();
            _awardSv.ConfigScrollView(_awardItemPrefab, ArrangeDirection.HorizontalCenter, 95, 95, 0, 4, true);
            // One depth above the enclosing panel, so the scroll view's own UIPanel draws over the
            // parent's widgets; the normal list below uses the same offset.
            _awardSv.GetComponent<UIPanel>().depth = transform.GetComponentInParent<UIPanel>().depth + 1;
            
            _normalRewardSV = transform.Find("Normal/AwardPart").AddComponent<AwardPreviewList>();
            _normalRewardSV.ConfigScrollView(_awardItemPrefab, ArrangeDirection.HorizontalCenter, 95, 95, 0, 4, true);
            _normalRewardSV.GetComponent<UIPanel>().depth = transform.GetComponentInParent<UIPanel>().depth + 1;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // If obj is not an ActivityDoctorLabData the method returns before touching any node,
            // label or tween, leaving the panel as it was.
            _data = obj as ActivityDoctorLabData;
            if (_data == null)
                return;
            
            ActivityInfo info = ActivityManager.GetActivityInfo(_data.activityId);

            // The sequence is compared as a string against each child's passHotData, so only
            // rewards tagged for the current sequence appear in either preview.
            string seq = ActivityRewardShowUtil.GetSequence(info).ToString();

            _tweenScale.enabled = true;
            _tweenScale.ResetToBeginning();
            _tweenScale.PlayForward();
            //记录上次日期
            PlayerPrefs.SetString("ActivityLabDocLastOpentime", DateTime.UtcNow.ToString("yyyy-MM-dd"));
            _curLevel = _data.level;
            
            // The normal tier exists only when the award definition for cost1's id resolves;
            // otherwise its node is hidden and no preview or price is built.
            var normalDef = AwardDefined.GetInstance().GetAwardDefinition(_data.def.cost1.id);
            if (normalDef != null)
            {
                _normalNode.SetActive(true);
     
                #region 奖励预览
                if (info != null)
                {
                    var defs = info.definition.childList;
                    List<AwardInfoDefinition> rewardInfo = new List<AwardInfoDefinition>();
                    for (int i = 0; i < defs.Count; i++)
                    {
                        ActivityDoctorLabDefinition def = defs[i] as ActivityDoctorLabDefinition;
                        // Only actType 2 children feed the normal preview. Their item lists are
                        // concatenated and then merged, so an item given by several children
                        // appears once with a summed count.
                        if (def.actType == 2 && ActivityRewardShowUtil.IsEqualSequce(seq, def.passHotData))
                        {
                            rewardInfo.AddRange(def.itemList.list);
                        }
                    }
                    _normalRewardSV.Init(MergeRepeat2(rewardInfo));
                }
                #endregion
                
                
                _normalDesLabel.text = HotActivityDoctorLabExtendDefinitionUnit.GetCostId1Des(_data.def);
                // The price text comes from the pay definition found by award id and is formatted
                // for the channel's country code.
                _normalCostLabel.text = PayDefined.GetInstance().GetPayConvertShow(ChannelManager.GetCountryCode(),
                    PayDefined.GetInstance().GetPayDefinitionByAwardId(_data.def.cost1.id));
            }
            else
            {
                _normalNode.SetActive(false);
            }

            // The super tier's award id comes from GetCostId3 rather than cost1, and its preview
            // draws on actType 3 children.
            var superDef = AwardDefined.GetInstance().GetAwardDefinition(HotActivityDoctorLabExtendDefinitionUnit.GetCostId3(_data.def));
            if (superDef != null)
            {
                _superNode.SetActive(true);
                #region 奖励预览
                if (info != null)
                {
                    var defs = info.definition.childList;
                    List<AwardInfoDefinition> rewardInfo = new List<AwardInfoDefinition>();
                    for (int i = 0; i < defs.Count; i++)
                    {
                        ActivityDoctorLabDefinition def = defs[i] as ActivityDoctorLabDefinition;
                        if (def.actType == 3 && ActivityRewardShowUtil.IsEqualSequce(seq, def.passHotData))
                        {
                            rewardInfo.AddRange(def.itemList.list);
                        }
                    }
                    _awardSv.Init(MergeRepeat2(rewardInfo));
                }
                #endregion
                
                _superDesLabel.text =  HotActivityDoctorLabExtendDefinitionUnit.GetCostId3Des(_data.def);
                _superCostLabel.text = PayDefined.GetInstance().GetPayConvertShow(ChannelManager.GetCountryCode(),
                    PayDefined.GetInstance().GetPayDefinitionByAwardId(superDef.id));
            }
            else
            {
                _superNode.SetActive(false);
            }

            // When both tiers exist they sit at x = -220 and x = 220; when only one exists it is
            // centred at zero. If neither exists, both nodes stay hidden and no position changes.
            if (normalDef != null && superDef != null)
            {
                _normalNode.transform.localPosition = new Vector3(-220,0,0);
                _superNode.transform.localPosition = new Vector3(220,0,0);
            }else if (normalDef != null)
            {
                _normalNode.transform.localPosition = Vector3.zero;
            }else if (superDef != null)
            {
                _superNode.transform.localPosition = Vector3.zero;
            }
            RefreshButton();
        }

        /// <summary>
        /// Each tier shows either its buy button or its activation marker, never both. The normal
        /// tier counts as bought when meal is at least MEAL_NORMAL, and the super tier when
        /// IsActivationGroup1 reports the activity.
        /// </summary>
        private void RefreshButton()
        {
            if (_data == null)
                return;
            
            
            if (_data.meal >= ActivityDoctorLabData.MEAL_NORMAL)
            {
                _nomalBuyBtn.SetActive(false);
                _normalActivation.SetActive(true);
            }
            else
            {
                _nomalBuyBtn.SetActive(true);
                _normalActivation.SetActive(false);
            }

            if (HotActivityDoctorLabHandler.IsActivationGroup1(_data.activityId))
            {
                _superBuyBtn.SetActive(false);
                _superActivation.SetActive(true);
            }
            else
            {
                _superBuyBtn.SetActive(true);
                _superActivation.SetActive(false);
            }
        }
        
        
        
        /// <summary>
        /// Collapses entries sharing an id into one preview entry and keeps them in first-seen
        /// order before sorting. For example, A×2, B×1, A×3 becomes A×5, B×1. A null list gives
        /// null.
        /// </summary>
        static List<AwardPreviewItemInfo> MergeRepeat2(List<AwardInfoDefinition> list)
        {
            if(list == null)
                return null;
            
              Dictionary<uint, AwardPreviewItemInfo> dict = new Dictionary<uint, AwardPreviewItemInfo>();
            List<AwardPreviewItemInfo> arr = new List<AwardPreviewItemInfo>();
            for (int i = 0; i < list.Count; i++)
            {
                var def = list[i];
                if (dict.TryGetValue(def.id, out var info))
                {
                    // info.def is the copy built below, so summing changes only the preview entry,
                    // never the source definition.
                    info.def.count += def.count;
                }
                else
                {
                    AwardPreviewItemInfo itemInfo = new AwardPreviewItemInfo()
                    {
                        def = new AwardInfoDefinition
                        {
                            id = def.id,
                            type = def.type,
                            count = def.count
                        }
                    };

                    dict[def.id] = itemInfo;
                    arr.Add(itemInfo);
                }
            }

            arr.Sort((a, b) =>
            {
                var aDef = ItemDefined.GetInstance().GetItemDefinition(a.def.id);
                var bDef = ItemDefined.GetInstance().GetItemDefinition(b.def.id);
                if (aDef == null || bDef == null)
                    return 0;

                // Sorts by descending quality: with a quality of 3 and b quality of 5 the result
                // is positive, so b goes first. If either item definition is missing, the pair
                // compares as equal.
                return bDef.quality - aDef.quality;
            });
            return arr;
            
        }
        
        
        /// <summary>
        /// The checks run in order: the activity must be started, then the VIP level must be high
        /// enough, and only then does the confirm alert appear. A null curSymDef skips the VIP
        /// check but makes the confirm do nothing.
        /// </summary>
        private void OnClickBuyNormal(GameObject go)
        {
            if (ActivityManager.GetActivityOpenState(_data.activityId) != ActivityOpenState.Started)//不在活动开启时间
            {
                UIManager.ShowFloatTips(LangDefined.GetText("不在活动开启时间"));
                return;
            }
            var curSymDef = HotActivityExtendDefined.GetDoctorLabExtendDef(_data.activityId, 0);

            //VIP等级不够
            if (curSymDef != null && curSymDef.VipLvl > UserManager.vipLevel)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("会员等级不够"));
                return;
            }
            string message = LangDefined.GetText("是否确认解锁天罡录?");
            UIManager.ShowAlert("DefaultConfirmAlertPanel", message, OnClickBuyConfirm);

            // This local function runs only if the player accepts the alert. It captures curSymDef
            // from the click that opened the alert.
            void OnClickBuyConfirm(object o)
            {
                if (curSymDef == null)
                    return;
                // The first child definition's subId is used as the child activity id of the join
                // request.
                var childActId = ActivityManager.GetActivityInfo(_data.activityId).definition.childList[0].subId;
                ActivityManager.ReqJoinActivity(_data.activityId, childActId, ActivityConstant.DocotorBuyNormalParam,
                    curSymDef.group);
                // These flags tell OnActivityJoinResult which award to pay for and tell
                // OnActivityPush which success condition to wait for.
                _isBuySupper = false;
                _isBuyPending = true;
            }
        }

        /// <summary>
        /// This follows the same checks as the normal buy, plus an early tip when the super tier is
        /// already activated, so the alert never opens for an owned tier.
        /// </summary>
        private void OnClickBuySuper(GameObject go)
        {
            if (ActivityManager.GetActivityOpenState(_data.activityId) != ActivityOpenState.Started)//不在活动开始时间
            {
                UIManager.ShowFloatTips(LangDefined.GetText("不在活动开启时间"));
                return;
            }
            var curSymDef = HotActivityExtendDefined.GetDoctorLabExtendDef(_data.activityId, 0);
            
            //VIP等级不够
            if (curSymDef != null && curSymDef.VipLvl > UserManager.vipLevel)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("会员等级不够"));
                return;
            }
            
            if (HotActivityDoctorLabHandler.IsActivationGroup1(_data.activityId))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("已解锁无双录"));
                return;
            }
            
            string message = LangDefined.GetText("是否确认解锁无双录?");
            UIManager.ShowAlert("DefaultConfirmAlertPanel", message, OnClickBuyConfirm);
            

            void OnClickBuyConfirm(object o)
            {
                if (curSymDef == null)
                    return;
                var childActId = ActivityManager.GetActivityInfo(_data.activityId).definition.childList[0].subId;
                ActivityManager.ReqJoinActivity(_data.activityId, childActId, 7, curSymDef.group);
                _isBuySupper = true;
                _isBuyPending = true;
            }
        }

        /// <summary>
        /// Reacts to any join result for this activity id. The award id depends on _isBuySupper,
        /// and the normal path also calls SetMealParam with 0 before the payment is sent.
        /// </summary>
        private void OnActivityJoinResult(uint id, uint step, string type, int? param)
        {
            if (_data != null && _data.activityId == id)
            {
                uint awardID = 0;
                if (_isBuySupper)
                {
                    awardID = HotActivityDoctorLabExtendDefinitionUnit.GetCostId3(_data.def);
                }
                else
                {
                    awardID = _data.def.cost1.id;
                    HotActivityDoctorLabData.SetMealParam(_data, 0);
                }
                
                ChannelManager.PaySend(awardID);
            }
        }

        /// <summary>
        /// A join error for this activity shows the repeat-purchase tip; errors for other
        /// activities are ignored.
        /// </summary>
        private void OnJoinError(uint id)
        {
            if (_data != null && _data.activityId == id)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("无法重复购买"));
            }
        }

        /// <summary>
        /// The success panel opens only when a purchase is pending and the pushed state matches the
        /// chosen tier. Clearing _isBuyPending stops later pushes from reopening it.
        /// </summary>
        private void OnActivityPush(uint id, bool flag)
        {
            if (_data != null && _data.activityId == id)
            {
                if (_isBuyPending && _data.meal >= ActivityDoctorLabData.MEAL_NORMAL && !_isBuySupper)
                {
                    _isBuyPending = false;
                    UIManager.ShowModule("ActivityDoctorLabUnlockSuccessPanel", new object[] {_curLevel, _data});
                }
                else if(_isBuyPending && HotActivityDoctorLabHandler.IsActivationGroup1(_data.activityId) && _isBuySupper)
                {
                    _isBuyPending = false;
                    // The super path passes a third element, true, so the success panel receives
                    // three arguments instead of two.
                    UIManager.ShowModule("ActivityDoctorLabUnlockSuccessPanel", new object[] {_curLevel, _data, true});
                }
                
                // The buttons are refreshed on every push for this activity, whether or not a
                // purchase was pending.
                RefreshButton();
            }
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Each removal here mirrors an addition in OnEnable, so the handlers run only while the
        /// panel is enabled.
        /// </summary>
        public override void OnDisable()
        {
            UIEventListener.Get(_nomalBuyBtn).onClick -= OnClickBuyNormal;
            UIEventListener.Get(_superBuyBtn).onClick -= OnClickBuySuper;
            ActivityManager.OnJoinActivityEvent -= OnActivityJoinResult;
            ActivityManager.OnJionActivityErrorEvent -= OnJoinError;
            ActivityManager.OnServicePushActivityChange -= OnActivityPush;

        }

        public override void OnEnable()
        {
            UIEventListener.Get(_nomalBuyBtn).onClick += OnClickBuyNormal;
            UIEventListener.Get(_superBuyBtn).onClick += OnClickBuySuper;
            ActivityManager.OnJoinActivityEvent += OnActivityJoinResult;
            ActivityManager.OnJionActivityErrorEvent += OnJoinError;
            ActivityManager.OnServicePushActivityChange += OnActivityPush;
        }

        public override void Start()
        {
        }
    }
}
