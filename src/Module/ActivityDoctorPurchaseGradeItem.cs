/*
 * One row in a looped list that sells a jump to a higher doctor-lab level. Init pulls the row's
 * ActivityDoctorPurchaseGradeItemInfo from the loop data under the "info" key, and RefreshUI fills
 * in the background, price, original price, discount, purchase limit and a reward preview. The
 * preview covers the levels between the player's current level and the row's level. A buy click
 * checks the limit and the maximum level, may ask for confirmation, and then sends a join request
 * keyed by the row's award id. When the matching join-result event arrives, the row opens the
 * property get view and starts the channel payment.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Award;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using UnityEngine;
using Dalnoro.Mount;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Channel;
using Dalnoro.App.Activity;
using Dalnoro.Enum;
using Dalnoro.Util;
using Dalnoro.App.Util;
using Dalnoro.App.Property;

namespace Dalnoro.Module
{
    public class ActivityDoctorPurchaseGradeItem : IGameHotFixLoopItemInterface
    {
        private UILabel title;
        private UILabel des;
        private UILabel purchaseLevel;

        private UILabel tips;
        private UILabel price;
        private UILabel srcPrice;
        private UILabel discount;
        private GameObject yellowBg;
        private GameObject blueBg;
        
        private GameObject CountOperModule;
        private GameObject purchaseAdder;
        private GameObject purchaseMinuser;
        private GameObject purchaseBtn;
        
        private ActivityDoctorPurchaseGradeItemInfo info;
        private AwardPreviewList awardSv;

        public override void Awake()
        {
            var tran = gameObject.transform;
            title = tran.Find("Title").GetComponent<UILabel>();
            des = tran.Find("Des").GetComponent<UILabel>();
            purchaseLevel = tran.Find("CountOperModule/CntLabel").GetComponent<UILabel>();
            price = tran.Find("BuyBtn/Label").GetComponent<UILabel>();
            srcPrice = tran.Find("BuyBtn/OldLabel").GetComponent<UILabel>();
            discount = tran.Find("DisCount").GetComponent<UILabel>();
            tips = tran.Find("TipLabel").GetComponent<UILabel>();
            yellowBg = tran.Find("yellowBg").gameObject;
            blueBg = tran.Find("blueBg").gameObject;
            CountOperModule = tran.Find("CountOperModule").gameObject;
            purchaseAdder = CountOperModule.transform.Find("AddButton").gameObject;
            purchaseMinuser = CountOperModule.transform.Find("CutDownButton").gameObject;
            purchaseBtn = tran.Find("BuyBtn").gameObject;
            // The count controls are hidden when the row is set up.
            CountOperModule.SetActive(false);
            awardSv = tran.Find("Scroll View").AddComponent<AwardPreviewList>();
            GameObject icon = gameObject.GetComponent<PrefabMount>().GetGameObject("ActivityDoctorPurchaseGradeIcon");
            awardSv.ConfigScrollView(icon, ArrangeDirection.HorizontalCenter, 100, 100, 2, 3, true);
            UIPanel pan = gameObject.GetComponentInParent<UIPanel>();
            // Two depths above the enclosing panel, so the preview's own UIPanel draws over the
            // row.
            awardSv.GetComponent<UIPanel>().depth = pan.depth+2;
        }

        public override void Init(object obj)
        {
            var data = obj as HotfixCurrencyLoopBaseInfo;
            // Init expects obj to be a HotfixCurrencyLoopBaseInfo whose extended dictionary holds
            // the row data under "info".
            info = data.hotfixExtendedDict["info"] as ActivityDoctorPurchaseGradeItemInfo;
            RefreshUI();
        }

        public override void OnDestory()
        {
            
        }

        public override void OnDisable()
        {
           
            UIEventListener.Get(purchaseBtn).onClick -= OnClickPurchaseBtn;
            ActivityManager.OnJoinActivityEvent-= OnActivityJoinResult;
            ActivityManager.OnJionActivityErrorEvent-= OnJoinError;
            AwardManager.OnAwardValueChanged-= OnExchangeTimesChange;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(purchaseBtn).onClick += OnClickPurchaseBtn;
            ActivityManager.OnJoinActivityEvent += OnActivityJoinResult;
            ActivityManager.OnJionActivityErrorEvent += OnJoinError;
            AwardManager.OnAwardValueChanged += OnExchangeTimesChange;
        }

        public override void OnItemSelected(bool flag)
        {
            
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        public override void RefreshUI()
        {
            if (info == null)
                return;
            // Rows with index above 1 use the yellow background and the others use the blue one,
            // so exactly one background is shown.
            yellowBg.SetActive(info.index > 1);
            blueBg.SetActive(info.index <= 1);
            float curDiscount = info.discount;
            
            price.text = PayDefined.GetInstance().GetPayConvertShow(ChannelManager.GetCountryCode(), PayDefined.GetInstance().GetPayDefinitionByAwardId(info.awardId));
            // A discount below 1, for example 0.8, shows the struck original price; the same test
            // on the discount value controls the discount label further down.
            if (curDiscount < 1)
            {
                srcPrice.gameObject.SetActive(true);
                srcPrice.text = PayDefined.GetInstance().GetPriceDesByNum(info.srcPrice);
            }
            else
            {
                srcPrice.gameObject.SetActive(false);
            }
            
            var activityDoctorLabHandler = ActivityManager.activityDoctorLabHandler;
            var doctorLabData = activityDoctorLabHandler.GetDoctorLabData(info.activityId);
            title.text = string.Format(LangDefined.GetText("购买到[FFCA29]{0}[-]级"), info.TargetLevel);
            // The current level comes from the handler's live lab data, so the description
            // reflects the level at the moment the row is refreshed.
            des.text = string.Format(LangDefined.GetText("当前等级[FFCA29]{0}[-]级，购买后可升至[FFCA29]{1}[-]级可解锁以下奖励："), doctorLabData.level, info.TargetLevel);
            
            // A negative limit hides the tip. Zero or a positive limit shows it with that number.
            if (info.limitNum < 0)
            {
                tips.gameObject.SetActive(false);
            }
            else
            {
                tips.gameObject.SetActive(true);
                tips.text = string.Format(LangDefined.GetText("限购{0}次"), info.limitNum);
            }
            
            if (curDiscount < 1)
            {
                discount.gameObject.SetActive(true);
                discount.text = HotPayDefined.GetPayDiscountDes(curDiscount);
            }
            else
            {
                discount.gameObject.SetActive(false);
            }
            
            #region 奖励预览
            List<AwardInfoDefinition> awards = new List<AwardInfoDefinition>();
            var actInfo = ActivityManager.GetActivityInfo(info.activityId);
            var defs = actInfo.definition.childList;
            //判断当前购买等级是否购买了对应的奖励
            bool isBuyNor = doctorLabData.meal >= ActivityDoctorLabData.MEAL_NORMAL;

            #region 是否解锁无双录
            string seq = ActivityRewardShowUtil.GetSequence(actInfo).ToString();
            bool isBuySup = HotActivityDoctorLabHandler.IsActivationGroup1(actInfo.id);
            #endregion
            // A child contributes rewards when its level is above the current level and at most
            // ToLevel, and its sequence matches. With current level 3 and ToLevel 6, children at
            // levels 4, 5 and 6 qualify. actType 1 always counts, actType 2 counts only once the
            // normal tier is bought, and actType 3 counts only once the super tier is activated.
            for (int i = 0; i < defs.Count; i++)
            {
                ActivityDoctorLabDefinition def = defs[i] as ActivityDoctorLabDefinition;
                if (def.actType == 1)
                {
                    if(def.level <= info.ToLevel && def.level > doctorLabData.level)
                    {
                        if(!ActivityRewardShowUtil.IsEqualSequce(seq,def.passHotData))
                            continue;
                        awards.AddRange(def.itemList.list);
                    }
                }else if (def.actType == 2)
                {
                    if (isBuyNor && def.level <= info.ToLevel && def.level > doctorLabData.level)
                    {
                        if(!ActivityRewardShowUtil.IsEqualSequce(seq,def.passHotData))
                            continue;
                        awards.AddRange(def.itemList.list);
                    }
                }

                if (def.actType == 3)
                {
                    if (isBuySup && def.level <= info.ToLevel && def.level > doctorLabData.level && ActivityRewardShowUtil.IsEqualSequce(seq,def.passHotData))
                    {
                        awards.AddRange(def.itemList.list);
                    }
                }
            }
            awardSv.Init(MergeRepeat2(awards));
            #endregion

        }

        public override void Start()
        {

        }

        private void OnClickPurchaseBtn(GameObject go)
        {
            // A limit of exactly 0 blocks the purchase with a tip. A negative limit, shown as
            // having no tip, passes through.
            if (info.limitNum == 0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("购买次数超过限购次数"));
                return;
            }

            var def = HotActivityExtendDefined.GetDoctorLabExtendDef(info.activityId, 0);
            // When the target level exceeds the configured maximum level, the same join request is
            // sent only after the player confirms; otherwise it is sent straight away.
            if (info.TargetLevel > def.def.maxLevel)
            {
                string message = LangDefined.GetText("购买之后超过最大等级，是否购买?");
                UIManager.ShowAlert("DefaultConfirmAlertPanel", message, OnClickBuyConfirm);
            }
            else
            {
                // The award id serves both as the child id and, cast to int, as the last argument
                // of the request.
                ActivityManager.ReqJoinActivity(info.activityId, info.awardId, HotActivityConstant.DocotorUpgradeLevelParm, (int)info.awardId);
            }
        }
        
        public void OnClickBuyConfirm(object o)
        {
            ActivityManager.ReqJoinActivity(info.activityId, info.awardId, HotActivityConstant.DocotorUpgradeLevelParm, (int)info.awardId);
        }
        
        
        private void OnActivityJoinResult(uint id, uint step, string type, int? param)
        {
            // Every enabled row receives this event. Matching both the upgrade parameter and step
            // against this row's award id makes only the row that was bought start the payment,
            // and step is used as the payment's award id.
            if (param == HotActivityConstant.DocotorUpgradeLevelParm && step == info.awardId)
            {
                PropertyManager.OpenGet();
                ChannelManager.PaySend(step);
            }
        }

        /// <summary>
        /// Each enabled row whose activity id matches shows this tip, so several rows of the same
        /// activity each react to the same error.
        /// </summary>
        private void OnJoinError(uint id)
        {
            if (info.activityId == id)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("无法重复领取"));
            }
        }
        
        private void OnExchangeTimesChange(AwardTimesInfo timesInfo)
        {
            
        }

        /// <summary>
        /// This works the same way as the unlock panel's merge: entries with the same id are summed
        /// into fresh copies in first-seen order, the list is sorted by descending item quality,
        /// and a null input gives null.
        /// </summary>
        private static List<AwardPreviewItemInfo> MergeRepeat2(List<AwardInfoDefinition> list)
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

                return bDef.quality - aDef.quality;
            });
            return arr;
        }
    }
}
