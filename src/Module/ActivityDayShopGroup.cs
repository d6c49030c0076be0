/*
 * A UI row for one day-shop group: it binds widgets found under a target transform, shows a daily
 * purchase and a seven-day package, and sends join requests when their buttons are clicked.
 * Awake(target) must run first to resolve the widgets, then Init stores the group and draws it,
 * and OnEnable/OnDisable attach and detach the click and activity handlers. A click stores the
 * chosen definition in sendDef. A matching join event then redraws the row and passes that
 * definition's award id to ChannelManager.PaySend, while an error event clears sendDef.
 */
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Channel;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    class ActivityDayShopGroup
    {
        private DayShopData.Group group;
        private UILabel nameLabel;
        /// <summary>
        /// Reward icons are created on demand in RefreshUI and reused by index on later refreshes;
        /// RefreshUI only ever appends to this list.
        /// </summary>
        private ListCache<CommonIcon> rewardIconLsit = new ListCache<CommonIcon>(null);
        private UIScrollView sv;
        private UIGrid grid;
        private GameObject dayBtn;
        private UILabel dayBtnLabel;
        private GameObject multiBtn;
        private UILabel multiBtnLabel;
        private UILabel multiBtnLabel2;
        private GameObject mailLabel;
        private GameObject purchasedLabel;
        private GameObject activitedlabel;
        private CommonIcon extAward;
        private UILabel extLabel;
        private UILabel leftDayLabel;//剩余天数

        //商品
        private ActivityDayShopDefintion sendDef;

        /// <summary>
        /// Each Find path must match the prefab, since a missing child makes Find return null and
        /// the chained GetComponent call throw. This must run before OnEnable, which uses dayBtn
        /// and multiBtn.
        /// </summary>
        public void Awake(Transform target)
        {
            nameLabel = target.Find("NameLabel").GetComponent<UILabel>();
            sv = target.Find("Scroll View").GetComponent<UIScrollView>();
            grid = sv.transform.Find("Grid").GetComponent<UIGrid>();
            dayBtn = target.Find("DayButton").gameObject;
            dayBtnLabel = dayBtn.transform.Find("Label").GetComponent<UILabel>();
            multiBtn = target.Find("MultiButton").gameObject;
            multiBtnLabel = multiBtn.transform.Find("Label").GetComponent<UILabel>();
            multiBtnLabel2 = multiBtn.transform.Find("Label2").GetComponent<UILabel>();
            mailLabel = target.Find("MailLabel").gameObject;
            purchasedLabel = target.Find("PurchasedLabel").gameObject;
            activitedlabel = target.Find("ActivitedLabel").gameObject;
            leftDayLabel = target.Find("LeftDayLabel").GetComponent<UILabel>();
            extAward = Dalnoro.App.Loader.AssetManager.AddUIComponent<CommonIcon>(target.Find("ExtAward"));
            extLabel = target.Find("ExtLabel").GetComponent<UILabel>();
        }

        public void Init(DayShopData.Group info)
        {
            group = info;
            RefreshUI();
        }


        /// <summary>
        /// ActivityManager's events are reached through the type name, so they are static; every
        /// subscription here is matched in OnDisable so a disabled row stops receiving join
        /// results.
        /// </summary>
        public void OnEnable()
        {
            UIEventListener.Get(dayBtn).onClick += OnClickDayBtn;
            UIEventListener.Get(multiBtn).onClick += OnClickMultiBtn;
            ActivityManager.OnJoinActivityEvent += ActivityManager_OnJoinActivityEvent;
            ActivityManager.OnJionActivityErrorEvent += ActivityManager_OnJionActivityErrorEvent;
        }

        public void OnDisable()
        {
            UIEventListener.Get(dayBtn).onClick -= OnClickDayBtn;
            UIEventListener.Get(multiBtn).onClick -= OnClickMultiBtn;
            ActivityManager.OnJoinActivityEvent -= ActivityManager_OnJoinActivityEvent;
            ActivityManager.OnJionActivityErrorEvent -= ActivityManager_OnJionActivityErrorEvent;
            rewardIconLsit.OnDisable();
        }

        /// <summary>
        /// Does nothing until Init has supplied a group. Definition 2 drives the package button and
        /// the extra award, and definition 1 drives the name, the daily button and the reward grid.
        /// </summary>
        public void RefreshUI()
        {
            if (group == null)
            {
                return;
            }
            bool haveBuy = group.HasBuySevenDay();
            bool buyDaily = group.HasBuyDaily();
            ActivityDayShopDefintion def = group.GetDef(2);

            AwardDefinition awardDef;
            // Once the seven-day package is bought, the mail, activated and remaining-days labels
            // are shown and the daily button, extra award and purchased label are hidden.
            if (haveBuy)
            {
                mailLabel.SetActive(true);
                activitedlabel.SetActive(true);
                leftDayLabel.gameObject.SetActive(true);
                leftDayLabel.text = string.Format(LangDefined.GetText("剩余天数:{0}天"), group.PackageLeftDay().ToString());
                awardDef = AwardDefined.GetInstance().GetAwardDefinition(def.awardId);
                if (awardDef != null)
                {
                    multiBtnLabel.text = awardDef.des;
                }
                multiBtnLabel2.text = haveBuy ? "购买7天".Replace("购买", "续期") : "购买7天";
                dayBtn.gameObject.SetActive(false);
                extAward.gameObject.SetActive(false);
                purchasedLabel.SetActive(false);
            }
            else
            {
                extAward.gameObject.SetActive(true);
                mailLabel.SetActive(false);
                activitedlabel.SetActive(false);
                leftDayLabel.gameObject.SetActive(false);

                // With no package, the daily purchase state decides whether the purchased label or
                // the daily buy button is visible.
                if (buyDaily)
                {
                    purchasedLabel.SetActive(true);
                    dayBtn.SetActive(false);
                }
                else
                {
                    dayBtn.SetActive(true);
                    purchasedLabel.SetActive(false);
                }
            }

            // The extra award icon is filled in both branches, even when the package branch has
            // hidden it.
            if (def != null && def.FirstReward != null)
            {
                UIUtil.UpdateIcon(extAward, def.FirstReward.id, def.FirstReward.type, def.FirstReward.count, true, true, 0, extAward.gameObject, Dalnoro.Enums.TipsTriggerType.StickyPress, 2);
            }

            def = group.GetDef(1);
            if (def != null)
            {
                nameLabel.text = def.name;
                awardDef = AwardDefined.GetInstance().GetAwardDefinition(def.awardId);
                if (awardDef != null)
                {
                    dayBtnLabel.text = awardDef.des;
                    // Icons are reused by position. With 3 rewards and 2 cached icons, indexes 0
                    // and 1 reuse existing icons and index 2 is created on the grid and appended.
                    for (int i = 0; i < awardDef.reward.Count; i++)
                    {
                        CommonIcon icon;
                        if (i < rewardIconLsit.Count)
                        {
                            icon = rewardIconLsit[i];
                        }
                        else
                        {
                            icon = GameObjectPoolManager.iconCache.AddComponent(grid.gameObject);
                            rewardIconLsit.Add(icon);
                        }
                        var info = awardDef.reward[i];
                        UIUtil.UpdateIcon(icon, info.id, info.type, info.count, true, true, 0, icon.gameObject, Dalnoro.Enums.TipsTriggerType.StickyPress, 2);
                    }
                    // Repositions the grid after icons are added or changed, then resets the
                    // scroll view so the laid-out content is shown from its start.
                    grid.Reposition();
                    sv.ResetPosition();
                }
            }

            // Package button visibility depends only on CanBuyPack, independent of whether the
            // package is already owned.
            bool showMultBtn = group.CanBuyPack();
            multiBtn.SetActive(showMultBtn);
        }

        /// <summary>
        /// Acts only when the event matches the pending definition's id and subId. The row is
        /// redrawn before PaySend, and sendDef stays set afterwards.
        /// </summary>
        private void ActivityManager_OnJoinActivityEvent(uint id, uint subid, string type, int? param)
        {
            if (sendDef != null)
            {
                if (sendDef.id == id && sendDef.subId == subid)
                {
                    RefreshUI();
                    ChannelManager.PaySend(sendDef.awardId);
                }
            }
        }

        /// <summary>
        /// Clears the pending purchase whatever the id, so a later join event matches nothing until
        /// the next click.
        /// </summary>
        private void ActivityManager_OnJionActivityErrorEvent(uint id)
        {
            sendDef = null;
        }


        private void OnClickDayBtn(GameObject go)
        {
            sendDef = group.GetDef(1);
            if (sendDef != null)
            {
                HotfixActivityManager.activityDayShopHandler.ReqJoinActivity(sendDef.id, sendDef.subId);
            }
        }

        /// <summary>
        /// Renewal is requested only while the remaining days are within dayLimit. With dayLimit 7,
        /// 5 days left sends the request and 8 days left shows the limit tip instead, although
        /// sendDef has already been set in both cases.
        /// </summary>
        private void OnClickMultiBtn(GameObject go)
        {
            sendDef = group.GetDef(2);
            if (sendDef != null)
            {
                if (group.PackageLeftDay() <= sendDef.dayLimit)
                {
                    HotfixActivityManager.activityDayShopHandler.ReqJoinActivity(sendDef.id, sendDef.subId);
                }
                else
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("续期天数已超出上限"), 1f);
                }
            }
        }
    }
}
