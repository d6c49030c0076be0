/*
 * Replaces selected PayPanel methods with static hotfix versions, most of which run the replaced
 * method first and then adjust the panel. They show or hide left tabs depending on which
 * activities exist, choose the opening tab, redraw the VIP reward's price and claimed state, and
 * build the VIP description rows. Private panel fields and methods are reached by name through
 * ClassPrivateTool. OnEnable stores the panel, the description grid, its scroll view and the row
 * prefab in static fields and subscribes to VIP experience updates, and OnDisable clears most of
 * these and unsubscribes. LoadVipReward's description rows and RefreshVipInfo therefore rely on
 * OnEnable having run, and a second enabled panel would overwrite the first one's references.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using wxb;
using UnityEngine;
using Dalnoro.App.Notify;
using System.Runtime.CompilerServices;
using Dalnoro.App.Version;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.Utils;
using Dalnoro.App.Award;
using Dalnoro.App.TimeDate;
using Dalnoro.Module;


namespace Dalnoro.Hotfix
{
    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(Dalnoro.Module.PayPanel))]
    class HotPayPanel
    {
        /// <summary>
        /// Description row objects that ShowVipDes reuses by index. OnEnable refills this list from
        /// the grid's existing children, and new rows are appended when more descriptions arrive
        /// than there are rows.
        /// </summary>
        public static List<GameObject> desItems = new List<GameObject>();
        /// <summary>
        /// Scratch list that HotVIPDefinition.GetDesDatas fills in LoadVipReward before it is
        /// handed to ShowVipDes.
        /// </summary>
        public static List<VipDesData> desdatas = new List<VipDesData>();

        /// <summary>
        /// Template for new description rows. It is taken from the panel's PrefabMount entry
        /// "LabelItem" in OnEnable and cleared in OnDisable.
        /// </summary>
        static GameObject vipDesItemPerfab;

        /// <summary>
        /// Panel whose _showLevel OnIconClick reads; it is a separate field from Panel further
        /// down.
        /// </summary>
        static PayPanel _panel;

        /// <summary>
        /// Handles through which each replaced PayPanel method's own implementation is called from
        /// its replacement below.
        /// </summary>
        static wxb.Hotfix __Hotfix_Awake;
        static wxb.Hotfix __Hotfix_Init;
        static wxb.Hotfix __Hotfix_OnSeletLeftTab;
        static wxb.Hotfix __Hotfix_LoadVipReward;
        static wxb.Hotfix __Hotfix_LoadMonthCardInfo;
        static wxb.Hotfix __Hotfix_OnDisable;
        static wxb.Hotfix __Hotfix_OnEnable;
        static wxb.Hotfix __Hotfix_LoadVipInfo;

        /// <summary>
        /// Parent of the VIP description rows; set in OnEnable and reset to null in OnDisable.
        /// </summary>
        public static Transform grid;
        /// <summary>
        /// Scroll view around grid, reset by ShowVipDes after each rebuild of the rows.
        /// </summary>
        public static UIScrollView sv;


        /// <summary>
        /// 增加回收字段
        /// </summary>
        /// <param name="panel">Panel.</param>
        public static void SetList(PayPanel panel)
        {
            // Any exception while patching the cache is swallowed, so Init always goes on to the
            // original Init.
            try
            {
                // Cache slots are matched by index to children named "Sprite0" plus the index, so
                // slot 3 looks for Sprite03 and slot 10 looks for Sprite010.
                var cardTransform = panel.transform.Find("PayTopUp/VIPRewards/RewardLeft/IconGird");
                var rewards =
                ClassPrivateTool.GetPrivateField(panel, "_vipLevelRewards") as ListCache<CommonIcon>;
                if (rewards != null && cardTransform != null)
                {
                    var cards = rewards.GetList();
                    if (cards != null)
                    {
                        for (int i = 0; i < cards.Count; i++)
                        {
                            var card = cardTransform.Find("Sprite0" + i);
                            if (card != null)
                            {
                                // Only empty slots are filled, with a pooled CommonIcon attached
                                // to the matching child. Slots that already hold an icon, and
                                // slots without a matching child, are left as they are.
                                if (cards[i] == null)
                                {
                                    cards[i] = GameObjectPoolManager.iconCache.AddComponent(card.gameObject);
                                }
                            }
                        }
                    }

                }

            }
            catch
            {
            }
        }
        /// <summary>
        /// (RePlace)Init
        /// </summary>
        /// <param name="panel"></param>
        /// <param name="obj"></param>
        /// <param name="isResume"></param>
        [wxb.ReplaceFunction]
        public static void Init(Dalnoro.Module.PayPanel panel, object obj = null, bool isResume = false)
        {
            // Runs before the original Init, so null slots in the reward icon cache are already
            // filled when it runs.
            SetList(panel);
            __Hotfix_Init.Invoke(panel, obj, isResume);
            // tab1 is shown only while at least one "card" activity exists.
            Transform monthCards = panel.transform.Find("LeftScrollView/Grid/tab1");
            if (monthCards != null)
            {
                List<ActivityInfo> aInfos = ActivityManager.GetActivityListByType("card");
                if (aInfos == null || aInfos.Count <= 0)
                {
                    monthCards.gameObject.SetActive(false);
                }
                else
                {
                    monthCards.gameObject.SetActive(true);
                }

            }
            // tab2 follows whether a DailyShop activity exists.
            monthCards = panel.transform.Find("LeftScrollView/Grid/tab2");
            if (monthCards != null)
            {
                ActivityInfo aInfo = ActivityManager.GetActivityInfoByteType(HotfixActivityType.DailyShop);
                if (aInfo == null)
                {
                    monthCards.gameObject.SetActive(false);
                }
                else
                {
                    monthCards.gameObject.SetActive(true);
                }

            }

            (panel.transform.Find("Privilege").GetComponent<HotfixItem>().panel as SubscribeCardPanel).Init();
            (ClassPrivateTool.GetPrivateField(panel, "_payPanel") as GameObject).SetActive(true);

            // Chooses the opening tab from obj after the original Init has run; see SetGroup.
            SetGroup(panel, obj);

            // When VIP is closed for this version, the VIP info block is hidden here, and
            // OnSeletLeftTab keeps it hidden on later tab changes.
            if (VersionManager.isCloseVip)
            {

                panel.transform.Find("vipInfo").gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Shows a NotifyRoundTip widget attached to go, keyed by the object's name followed by the
        /// type and carrying the DailyShop activity id. It does nothing when there is no DailyShop
        /// activity. Example: go named tab2 with type 5 gives the key tab25.
        /// </summary>
        static void AddNotify(int type, GameObject go, bool showCount, int offsetX = 20, int offsetY = 40)
        {

            ActivityInfo aInfo = ActivityManager.GetActivityInfoByteType(HotfixActivityType.DailyShop);
            if (aInfo == null)
            {
                return;
            }
            NotifyInfo ninfo = new NotifyInfo();
            ninfo.attachObject = go;
            ninfo.offsetX = offsetX;
            ninfo.offsetY = offsetY;
            ninfo.type = type;
            UIManager.ShowWidget("NotifyRoundTip", go.name + ninfo.type.ToString(), new object[2]
            {
                aInfo.id,ninfo
            });

        }
        /// <summary>
        /// (RePlace)点击左侧toggle
        /// </summary>
        /// <param name="panel"></param>
        /// <param name="index"></param>
        [wxb.ReplaceFunction]
        static void OnSeletLeftTab(PayPanel panel, int index)
        {
            // The original tab handling runs first, and the blocks below then override the
            // visibility it set.
            __Hotfix_OnSeletLeftTab.Invoke(panel, index);
            // The VIP info shows only on tab 0 and only when VIP is not closed; the day-pay title
            // and group show only on the DayPay tab.
            bool isDayShow = (index == HotPayFlagNew.DayPay);
            Transform t = panel.transform.Find("vipInfo");
            if (t != null)
                t.gameObject.SetActive(index == 0 && !VersionManager.isCloseVip);

            t = panel.transform.Find("DayPayTitle");
            if (t != null)
                t.gameObject.SetActive(isDayShow);

            t = panel.transform.Find("DayPayGroup");
            if (t != null)
                t.gameObject.SetActive(isDayShow);
            // On first use the group gets a HotfixItem bound to the DayPayGroup hotfix type; later
            // visits reuse that component and only call Init again.
            if (isDayShow)
            {
                HotfixItem item = t.GetComponent<HotfixItem>();
                if (item == null)
                {
                    item = t.AddComponent<HotfixItem>();
                    item.InitWithHotfixName(typeof(DayPayGroup).Name);
                }
                (item.panel as DayPayGroup).Init();
            }

        }


        /// <summary>
        /// (RePlace)刷新vip奖励
        /// </summary>
        /// <param name="panel"></param>
        [wxb.ReplaceFunction]
        static void LoadVipReward(PayPanel panel)
        {

            // The original runs first; this version then redraws descriptions, claimed state,
            // prices and the next-level button for the level currently shown.
            __Hotfix_LoadVipReward.Invoke(panel);

            // _showLevel is the VIP level being viewed, which can differ from the player's own
            // UserManager.vipLevel.
            byte showLv = (byte)ClassPrivateTool.GetPrivateField(panel, "_showLevel");
            VIPDefinition upDef = VIPDefined.GetInstance().GetVIPDefinition(showLv);
            String newStr;
            String upStr;
            // Descriptions are rebuilt only when the level's passHotData holds both "new" and "up"
            // entries; otherwise the rows keep their earlier content.
            if (upDef.passHotData.TryGetValue("new", out newStr) && upDef.passHotData.TryGetValue("up", out upStr))
            {
                HotVIPDefinition.GetDesDatas(desdatas, upDef.des, newStr, upStr);
                ShowVipDes(panel, desdatas);
            }

            // A reward that has reached its claim limit is treated as already received.
            bool isGetReward = AwardManager.IsToLimitClient(upDef.awardId);
            GameObject vipRewardBtn = ClassPrivateTool.GetPrivateField(panel, "_vipLevelRewardBtn") as GameObject;
            UISprite vipRewardBtnSpr = vipRewardBtn.GetComponent<UISprite>();
            GameObject vipPanel = (GameObject)ClassPrivateTool.GetPrivateField(panel, "_vipPanel");
            // 已领取
            Transform receivedTF = vipPanel.transform.Find("RewardLeft/Received");
            // Claimed case: hide the claim button, mark every reward icon as selected, show the
            // Received marker and hide both price labels.
            if (isGetReward)
            {
                vipRewardBtn.gameObject.SetActive(false);
                //显示已领取&图标灰色
                ListCache<CommonIcon> vipRewards = (ListCache<CommonIcon>)ClassPrivateTool.GetPrivateField(panel, "_vipLevelRewards");
                for (int i = 0; i < vipRewards.Count; i++)
                {
                    vipRewards[i].isSelect = true;
                    if (receivedTF != null)
                        receivedTF.gameObject.SetActive(true);
                }
                Transform priceTF = vipPanel.transform.Find("RewardLeft/OldLabel");
                if (priceTF != null)
                    priceTF.gameObject.SetActive(false);
                priceTF = vipPanel.transform.Find("RewardLeft/NewLabel");
                if (priceTF != null)
                    priceTF.gameObject.SetActive(false);
            }
            else
            {
                // Unclaimed case: the button stays visible but turns grey while the viewed level
                // is above the player's level, e.g. viewing level 5 at VIP 3.
                vipRewardBtn.gameObject.SetActive(true);
                // 设置按钮灰色
                vipRewardBtnSpr.SetGray(showLv > UserManager.vipLevel);
                //显示领取
                ListCache<CommonIcon> vipRewards = (ListCache<CommonIcon>)ClassPrivateTool.GetPrivateField(panel, "_vipLevelRewards");
                for (int i = 0; i < vipRewards.Count; i++)
                {
                    vipRewards[i].isSelect = false;
                    if (receivedTF != null)
                        receivedTF.gameObject.SetActive(false);
                }
                // 奖励设置
                AwardDefinition awardDef =
                    AwardDefined.GetInstance().GetAwardDefinition(upDef.awardId);


                // NewLabel shows the first cost entry when its count is positive, and OldLabel
                // shows prePrice when it is non-zero. OldLabel reuses the first cost's currency
                // icon only if NewLabel set one.
                if (awardDef != null)
                {
                    Transform priceTF = vipPanel.transform.Find("RewardLeft/NewLabel");

                    AwardInfoDefinition label1AwardDef = null;
                    if (priceTF != null)
                    {
                        UILabel priceLabel = priceTF.GetComponent<UILabel>();
                        if (priceLabel != null && awardDef.cost != null && awardDef.cost.Count > 0 && awardDef.cost[0].count > 0)
                        {
                            AwardInfoDefinition cost = awardDef.cost[0];
                            label1AwardDef = cost;
                            priceLabel.text = TextUtil.ShowCostNum(cost.count);
                            priceLabel.gameObject.SetActive(true);
                            priceTF = priceTF.Find("Icon");
                            CommonIcon vic = priceTF.GetComponentInChildren<CommonIcon>();
                            // The existing child icon is reused unless it is missing or flagged
                            // IsCache; in those cases one is taken from the pool for the Icon
                            // object.
                            if (vic == null || vic.IsCache)
                            {
                                vic = GameObjectPoolManager.iconCache.AddOrGetComponent(priceTF.gameObject, vic);
                            }
                            UIUtil.UpdateIconShow(vic, cost.id, cost.type);
                            vic.isShowBorder = false;
                            vic.SetSize(40, 40);
                            vic.gameObject.SetActive(true);
                            vic.SetGray(showLv > UserManager.vipLevel);
                        }


                    }

                    priceTF = vipPanel.transform.Find("RewardLeft/OldLabel");
                    if (priceTF != null)
                    {

                        UILabel priceLabel2 = priceTF.GetComponent<UILabel>();
                        if (priceLabel2 != null && awardDef.prePrice != 0)
                        {
                            priceLabel2.text = TextUtil.ShowCostNum(awardDef.prePrice);
                            priceLabel2.gameObject.SetActive(true);
                            if (label1AwardDef != null)
                            {
                                priceTF = priceTF.Find("Icon");
                                CommonIcon vic = priceTF.GetComponentInChildren<CommonIcon>();
                                if (vic == null || vic.IsCache)
                                {
                                    vic = GameObjectPoolManager.iconCache.AddOrGetComponent(priceTF.gameObject, vic);
                                }
                                UIUtil.UpdateIconShow(vic, label1AwardDef.id, label1AwardDef.type);
                                vic.isShowBorder = false;
                                vic.gameObject.SetActive(true);
                                vic.SetSize(40, 40);
                                vic.SetGray(showLv > UserManager.vipLevel);
                            }
                        }
                    }
                }
            }

            // The right arrow is hidden when there is no next level. Otherwise a "showLv" entry on
            // the next level hides it until the player reaches that level, and without that entry
            // it is shown. Example: next level showLv 4 with the player at VIP 3 hides it.
            VIPDefinition nextVipDef = VIPDefined.GetInstance().GetVIPDefinition((byte)(showLv + 1));
            // 显示VIP等级右按钮设置
            GameObject vipRewardRightBtn = ClassPrivateTool.GetPrivateField(panel, "_showLevelRightBtn") as GameObject;
            if (nextVipDef == null)
            {
                vipRewardRightBtn.SetActive(false);
            }
            else
            {
                string showLvStr;
                if (nextVipDef.passHotData.TryGetValue("showLv", out showLvStr))
                {
                    byte nextShowLv = showLvStr.ToByte();
                    vipRewardRightBtn.SetActive(UserManager.vipLevel >= nextShowLv);
                }
                else
                {
                    vipRewardRightBtn.SetActive(true);
                }
            }
        }
        /// <summary>
        /// Shows a tip when the viewed VIP level, read from _panel, is above the player's VIP
        /// level.
        /// </summary>
        static void OnIconClick(GameObject go)
        {
            byte showLv = (byte)ClassPrivateTool.GetPrivateField(_panel, "_showLevel");
            if (showLv > UserManager.vipLevel)
            {
                UIManager.ShowFloatTips(
                   string.Format(LangDefined.GetText("购买该礼包需{0}达到{1}级"), FuncFixedName.Vip, showLv, 1.5f));
            }

        }
        /// <summary>
        /// Binds each description to a row by index and creates rows from the prefab under grid
        /// when there are more descriptions than rows. It then hides leftover rows and lays out the
        /// grid again. Example: 3 descriptions and 5 rows fill rows 0 to 2 and hide rows 3 and 4.
        /// </summary>
        static void ShowVipDes(PayPanel payPanel, List<VipDesData> desDatas)
        {
            int i = 0;
            for (; i < desDatas.Count; i++)
            {
                GameObject item;
                VipDesData desData = desDatas[i];
                if (desItems.Count <= i)
                {
                    item = NGUITools.AddChild(grid, vipDesItemPerfab);
                    desItems.Add(item);
                }
                else
                {
                    item = desItems[i];
                }
                UILabel desLabel = item.transform.Find("DesLabel").GetComponent<UILabel>();
                UILabel addLabel = item.transform.Find("AddLabel").GetComponent<UILabel>();
                // 新图标&升级图标
                GameObject newObj = desLabel.transform.Find("New").gameObject;
                GameObject upObj = addLabel.transform.Find("Up").gameObject;

                item.SetActive(true);
                desLabel.text = desData.des;
                addLabel.text = desData.num;
                newObj.SetActive(desData.isNew);
                upObj.SetActive(desData.isUp);

            }
            // i carries on from the first loop, so only rows past the description count are
            // hidden.
            for (; i < desItems.Count; i++)
            {
                desItems[i].SetActive(false);

            }
            grid.GetComponent<UIGrid>().Reposition();
            sv.ResetPosition();
        }
        /// <summary>
        /// The body is empty, so the original month card loading does not run.
        /// </summary>
        [wxb.ReplaceFunction]
        static void LoadMonthCardInfo(PayPanel panel)
        {
        }
        /// <summary>
        /// Panel that is currently enabled, set in OnEnable and cleared in OnDisable;
        /// RefreshVipInfo does nothing while it is null.
        /// </summary>
        static PayPanel Panel;

        [wxb.ReplaceFunction]
        public static void OnDisable(PayPanel panel)
        {
            // The original OnDisable runs first, then the static references and the VIP update
            // subscription taken in OnEnable are released.
            __Hotfix_OnDisable.Invoke(panel);

            Panel = null;

            UserManager.OnVipExpUpdate -= RefreshVipInfo;
            vipDesItemPerfab = null;
            grid = null;
            Transform iconTrans = panel.transform.Find("RewardLeft/NewLabel/Icon/CommonIcon");
            if (iconTrans != null)
                UIEventListener.Get(iconTrans.gameObject).onClick -= OnIconClick;
        }

        [wxb.ReplaceFunction]
        public static void OnEnable(PayPanel panel)
        {
            __Hotfix_OnEnable.Invoke(panel);

            Panel = panel;
            // Paired with the removal in OnDisable.
            UserManager.OnVipExpUpdate += RefreshVipInfo;
            vipDesItemPerfab = panel.GetComponent<Dalnoro.Mount.PrefabMount>().GetGameObject("LabelItem");
            sv = panel.transform.Find("PayTopUp/VIPRewards/RewardRight/LabScroll View/Scroll View").GetComponent<UIScrollView>();
            grid = panel.transform.Find("PayTopUp/VIPRewards/RewardRight/LabScroll View/Scroll View/Grid");
            // desItems is rebuilt from the grid's current children, so rows created earlier under
            // the same grid are reused rather than added again.
            int len = grid.childCount;
            desItems.Clear();

            for (int i = 0; i < len; i++)
            {
                desItems.Add(grid.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// Called on VIP experience updates; while a panel is enabled, it invokes that panel's
        /// private LoadVipInfo by name.
        /// </summary>
        public static void RefreshVipInfo()
        {
            if (Panel != null)
            {
                ClassPrivateTool.CallPrivateMethod(Panel, "LoadVipInfo");
            }
        }

        /// <summary>
        /// Maps obj to a tab. An int, byte or numeric string gives the index, a non-numeric string
        /// counts as 1, and anything else counts as 0. Index 1 selects page 0, 2 selects page 1, 3
        /// selects the DayPay page, and any other index selects page 0. Example: "2" gives page 1
        /// and "abc" gives page 0.
        /// </summary>
        static void SetGroup(PayPanel panel, object obj)
        {
            TabBar payMentSelectTabBar = ClassPrivateTool.GetPrivateField(panel, "_LeftTabBar") as TabBar;

            int index = 0;
            int page = 0;
            if (obj is int)
            {
                index = (int)obj;
            }
            else if (obj is byte)
            {
                index = (byte)obj;
            }
            else if (obj is string)
            {
                if (!int.TryParse(obj as string, out index))
                {
                    index = 1;
                }
            }

            if (index == 1)
            {
                page = 0;
            }
            else if (index == 2)
            {
                page = 1;
            }
            else if (index == 3)
            {
                page = HotPayFlagNew.DayPay;
            }
            payMentSelectTabBar.SelectIndex = page;
        }

        /// <summary>
        /// (RePlace)刷新vip信息
        /// </summary>
        /// <param name="source"></param>
        [wxb.ReplaceFunction]
        static void LoadVipInfo(PayPanel source)
        {
               // After the original fills the label, the text "EXP" is removed from it.
               __Hotfix_LoadVipInfo.Invoke(source);
            UILabel vipExpDes0Label = (UILabel)ClassPrivateTool.GetPrivateField(source, "_vipExpDes0Label");
            vipExpDes0Label.text = vipExpDes0Label.text.Replace("EXP", "");
        }
    }

}
