/*
 * Shows the owner card of a homeworld farm: head icon, nickname, title, honor, like count, and a
 * button to leave or to expel depending on whose farm it is. Awake caches the child widgets, so it
 * must run before ShowInfo or RefreshInfo. ShowInfo stores the farm info, both per instance and in
 * a static shared slot, then RefreshInfo draws either the local user's data or another player's.
 * Another player's data comes from a user cache or, failing that, an async request. Liking goes
 * through CanClickGood and HomeworldFarmManager, and the manager's like-response event triggers a
 * redraw. Leaving first asks for confirmation when HasCanBuy finds an affordable unbought shop
 * item, then fires clickBackCallback.
 */
using System;
using Dalnoro.App;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using UnityEngine;

namespace Dalnoro.Module
{
    class HomeworldPlayerInfoGroup : IGameHotFixItemInterface
    {
        UILabel nickNameLabel;
        UILabel levelLabel;
        PlayerHeadIcon headIcon;

        Transform titleExtend;
        Transform honor;
        UILabel goodLabel;

        GameObject red;
        public Action clickBackCallback;
        private HomeworldFarmInfo curInfo;
        /// <summary>
        /// Static, so the last shown farm info stays reachable from outside this instance until
        /// OnDestory clears it.
        /// </summary>
        public static HomeworldFarmInfo lastCurInfo;
        private ToggleButton goodShow;
        private GameObject goodBtn;
        private GameObject getOutBtn;//驱逐出去
        private GameObject getBackBtn;//返回

        public override void Awake()
        {
            red = transform.Find("Good/Red").gameObject;
            nickNameLabel = transform.Find("_nickNameLabel").GetComponent<UILabel>();
            levelLabel = transform.Find("_levelLabel").GetComponent<UILabel>();
            headIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(transform.Find("headIcon").gameObject);

            titleExtend = transform.Find("titleExtend");
            honor = transform.Find("honor");

            goodShow = transform.Find("Good").GetComponent<ToggleButton>();
            goodBtn = transform.Find("Good").gameObject;
            getOutBtn = transform.Find("getOutBtn").gameObject;
            getBackBtn = transform.Find("getBackBtn").gameObject;
            goodLabel = transform.Find("Good/goodNumLabel").GetComponent<UILabel>();
            UIUtil.UpdatePanelOrder(transform.GetComponent<UIPanel>(), 1);
        }

        public void ShowInfo(HomeworldFarmInfo farmInfo)
        {
            curInfo = farmInfo;
            lastCurInfo = farmInfo;
            // Clears isOpenPanel on the newly shown info whenever one is passed in.
            if(lastCurInfo != null)
            {
                lastCurInfo.isOpenPanel = false;
            }

            RefreshInfo();
        }

        public void RefreshInfo()
        {
            goodLabel.text = curInfo.good.ToString();
            // The red dot mirrors CanClickGood, which is called without tips here so a refresh
            // never pops a message.
            red.SetActive(CanClickGood());
            if (curInfo.roleId == UserManager.roleId)
            {
                //自己信息
                headIcon.Init(UserManager.HeadImgId, UserManager.HeadBorderId, UserManager.headPath);
                nickNameLabel.text = UserManager.nickname;
                UIUtil.AddTitle(titleExtend, HotfixUserManager.titleId, false, 2, 1);
                UIUtil.AddHonor(honor, HotfixUserManager.honorId, false, 2, 1);
                // Own farm: the like toggle always shows as selected, and CanClickGood returns
                // false for the own role, so the red dot stays hidden.
                goodShow.selected = true;
                getBackBtn.gameObject.SetActive(false);
                getOutBtn.gameObject.SetActive(true);
            }
            else
            {
                //别人的信息
                //先找缓存队列 
                var userInfo = UserManager.GetUserCacheInfo(curInfo.roleId);
                // The toggle state reflects whether this role was already liked today, independent
                // of the daily limit.
                goodShow.selected = HomeworldFarmManager.HasClickGood(curInfo.roleId);
                //如果找到数据
                if (userInfo != null)
                {
                    ShowOtherInfo(userInfo);
                }
                else
                {
                    // With no cached entry, name, icon, title and honor are filled later by this
                    // callback, after the buttons below have already been switched.
                    Action<UserInfo> callback = info =>
                    {
                        ShowOtherInfo(info);
                    };
                    UserManager.RequestUserInfo(curInfo.roleId, false, callback);
                }


                // Visiting: only the back button is shown, and the expel button is hidden.
                getBackBtn.gameObject.SetActive(true);
                getOutBtn.gameObject.SetActive(false);
            }
        }

        public void ShowOtherInfo(UserInfo otherInfo)
        {
            headIcon.Init(otherInfo.headId, otherInfo.headBorderId, otherInfo.headPath);
            nickNameLabel.text = otherInfo.nickName;
            
            string title_Extend = "";
            string honor_Extend = "";


            // The "" initial values do not survive a missing key, because TryGetValue assigns the
            // type's default, which is null for string.
            otherInfo.passHotData.TryGetValue("TitleId", out title_Extend);
            otherInfo.passHotData.TryGetValue("HonorId", out honor_Extend);
            UIUtil.AddTitle(titleExtend, title_Extend.ToUInt32(), false, 2, 1);
            UIUtil.AddHonor(honor, honor_Extend.ToUInt32(), false, 2, 1);
        }


        /// <summary>
        /// Drops the shared static reference so a destroyed card leaves no stale farm info behind.
        /// </summary>
        public override void OnDestory()
        {
            lastCurInfo = null;
        }

        public override void OnDisable()
        {
            // Mirrors OnEnable exactly, so repeated enable/disable cycles never stack duplicate
            // handlers.
            UIEventListener.Get(goodBtn).onClick -= OnClickGood;
            UIEventListener.Get(getBackBtn).onClick -= OnClickBack;
            UIEventListener.Get(getOutBtn).onClick -= OnClickOutBtn;
            HomeworldFarmManager.OnReqGoodBack -= OnReqGoodBack;
        }

        /// <summary>
        /// The id argument is ignored: any like response redraws the count, red dot and toggle of
        /// whatever farm is shown.
        /// </summary>
        private void OnReqGoodBack(uint obj)
        {
            RefreshInfo();
        }

        public override void OnEnable()
        {
            UIEventListener.Get(goodBtn).onClick += OnClickGood;
            HomeworldFarmManager.OnReqGoodBack += OnReqGoodBack;

            UIEventListener.Get(getBackBtn).onClick += OnClickBack;
            UIEventListener.Get(getOutBtn).onClick += OnClickOutBtn;
        }

        private void OnClickOutBtn(GameObject go)
        {
            HomeworldFarmManager.ReqOut();
        }

        public override void Start()
        {

        }

        /// <summary>
        /// Returns true only when visiting another player's farm, that role is not yet liked today,
        /// and today's like count is below house2_maxLikedTimes. For example, with a maximum of 5
        /// and 5 likes used, it returns false. The already-liked check comes first, so its tip wins
        /// when both apply. With showTips it shows a floating tip explaining the refusal.
        /// </summary>
        bool CanClickGood(bool showTips = false)
        {
            if (curInfo != null && curInfo.roleId != UserManager.roleId)
            {
                if (HomeworldFarmManager.HasClickGood(curInfo.roleId))
                {
                    if (showTips)
                    {
                        UIManager.ShowFloatTips("今日已经点赞过该庭院", 1.0f);
                    }
                    return false;
                }
                else if (HomeworldFarmManager.hasClickGoodTime() >= HotProjectDefined.house2_maxLikedTimes)
                {
                    if (showTips)
                    {
                        UIManager.ShowFloatTips("今日点赞次数已达上限", 1.0f);
                    }
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        private void OnClickGood(GameObject go)
        {
            // Re-checks with tips enabled, so a refused click tells the player why no request is
            // sent.
            if (CanClickGood(true))
            {
                HomeworldFarmManager.ReqGoodFarm(curInfo.roleId);
            }
        }

        private void OnClickBack(GameObject go)
        {
            // A confirmation alert appears only when an unbought item could actually be afforded;
            // otherwise the back action runs at once.
            if (HasCanBuy(curInfo))
            {
                UIManager.ShowAlert("DefaultConfirmAlertPanel",
                    LangDefined.GetText("神秘商店有未购买的商品，返回后商店将消失，是否确定？"), ExcuteBack);
            }
            else
            {
                ExcuteBack(null);
            }
        }

        /// <summary>
        /// True only for another player's farm that has at least one shop entry which is not yet
        /// bought, has a non-empty cost list, and has every cost covered by current item counts. An
        /// entry with no cost never counts. For example, one cost of 3 items while holding 2 makes
        /// that entry unaffordable.
        /// </summary>
        public static bool HasCanBuy(HomeworldFarmInfo info)
        {
            bool result = false;
            try
            {
                //自己不查（不让跳转首先就不让买，描述说明想买去好友家里）
                if (info != null && info.roleId != UserManager.roleId)
                {
                    if (info.shopInfo != null && info.shopInfo.Count >= 1)
                    {
                        for (int j = 0; j < info.shopInfo.Count; j++)
                        {
                            var shopInfo = info.shopInfo[j];
                            if (!shopInfo.hasGet)
                            {
                                bool enoughItems = true;
                                var awardDef = AwardDefined.GetInstance().GetAwardDefinition(shopInfo.awardId);
                                if (awardDef.cost != null && awardDef.cost.Count > 0)
                                {
                                    for (int i = 0; i < awardDef.cost.Count; i++)
                                    {
                                        var cost = awardDef.cost[i];
                                        if (ItemManager.GetItemCount(cost.id) < cost.count)
                                        {
                                            enoughItems = false;
                                            break;
                                        }
                                    }
                                    // result is overwritten for each entry, but the break on the
                                    // first true keeps a later unaffordable entry from resetting
                                    // it.
                                    result = enoughItems;
                                    if (result)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch
            {
                // Any exception during the scan yields false, so the back action proceeds without
                // a confirmation.
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Takes an object to match the alert callback signature; the direct path passes null.
        /// </summary>
        private void ExcuteBack(object obj)
        {
            clickBackCallback?.Invoke();
        }
    }
}
