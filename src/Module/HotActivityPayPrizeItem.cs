/*
 * Replaces methods of ActivityPayPrizeItem through the wxb hotfix attributes, so one pay-prize
 * reward row gets new button and label behaviour. Awake, OnEnable and OnDisable invoke their
 * matching __Hotfix_ field first and then add to it. Refresh is fully rewritten, and
 * OnClikcReceive handles single-claim rows itself and invokes its field for every other row.
 * Private members of the row are reached by name through ClassPrivateTool, and child objects by
 * path, so those names must match the row's prefab and class.
 */
#pragma warning disable

namespace Dalnoro.Module
{
    using System;
    using Defined;
    using UnityEngine;
    using wxb;
    using Dalnoro.App.Activity;
    using Dalnoro.App.UI;
    using Dalnoro.App.Cache;
    using Dalnoro.App.Util;
    using UIModuleName = Dalnoro.Enums.HotfixUIModuleName;
    using Dalnoro.Hotfix;

    /// <summary>
    /// The static __Hotfix_ fields are invoked with the same arguments as the replacement methods
    /// that use them. Refresh has no such field and does not call one.
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivityPayPrizeItem))]
    class HotActivityPayPrizeItem
    {
        static wxb.Hotfix __Hotfix_Awake = null;
        static wxb.Hotfix __Hotfix_OnEnable = null;
        static wxb.Hotfix __Hotfix_OnDisable = null;
        static wxb.Hotfix __Hotfix_OnClikcReceive = null;

        [ReplaceFunction]
        static void Awake(ActivityPayPrizeItem source)
        {
            __Hotfix_Awake.Invoke(source);
            (ClassPrivateTool.GetPrivateField(source, "_scrollView", null) as UIScrollView).GetComponent<UIPanel>().addOrder = 4; //修改紫色边框遮挡
        }

        /// <summary>
        /// Two layouts. Single-claim rows count completions against claims. Other rows show payment
        /// progress against payNum and pick a button from claim state.
        /// </summary>
        [ReplaceFunction]
        static void Refresh(ActivityPayPrizeItem source)
        {
            var Info = source.Info;
            UILabel _targetCostLabel = ClassPrivateTool.GetPrivateField(source, "_targetCostLabel", null) as UILabel;
            GameObject _receiveBtn = ClassPrivateTool.GetPrivateField(source, "_receiveBtn", null) as GameObject;
            GameObject _goButton = source.transform.Find("GoButton").gameObject;
            UILabel _label = source.transform.Find("Label").GetComponent<UILabel>();
            _label.text = LangDefined.GetText(Info.def.des);
            //单次累计领取
            if (HotActivityPayPrizeDefinitionUtil.IsSingleAndNeedGet(Info.def))
            {
                // Example: a limit of 3, 5 completions and 1 claim. trueNum is clamped to 3 and 3
                // - 1 = 2 claims are available, so the row shows the count text with 2. A missing
                // subId in getAwardDict counts as 0 claims, and a missing reward info counts as 0
                // completions.
                int num = Info.def.GetLimit()[0]; //单次领取总次数
                int getTime = 0;
                Info.info.getAwardDict.TryGetValue(Info.def.subId, out getTime);
                ActivityPayPrizeRewardInfo rewardInfo = ActivityManager.activityPayPrizeHandler.GetRewardInfo(Info.info.id);
                int trueNum = 0;
                if (rewardInfo != null)
                {
                    trueNum = rewardInfo.GetSingleRewardTimes(Info.def.subId);
                    if (trueNum > num)
                    {
                        trueNum = num;
                    }
                }

                // With a limit of 1 only the short claimable text is used; otherwise the
                // description gains an achieved/limit suffix.
                if (num == 1)
                    _targetCostLabel.text = LangDefined.GetText("可领取");
                else
                    _label.text = string.Format(LangDefined.GetText("{0}(达成:{1}/{2})"), Info.def.des, trueNum, num);
                if (trueNum - getTime > 0)
                {
                    _targetCostLabel.gameObject.SetActive(true);
                    if (num == 1)
                        _targetCostLabel.text = LangDefined.GetText("可领取");
                    else
                        _targetCostLabel.text = string.Format(LangDefined.GetText("可领取:{0}"), (trueNum - getTime));//可领取次数
                    _receiveBtn.SetActive(true);
                    _goButton.SetActive(false);
                    _receiveBtn.GetComponent<UISprite>().SetGray(false);
                }
                else
                {
                    if (ActivityManager.IsGetAwardOver(Info.info, Info.def))
                    {
                        _receiveBtn.SetActive(true);
                        _goButton.SetActive(false);
                        _receiveBtn.GetComponent<UISprite>().SetGray(true);
                    }
                    else
                    {
                        _receiveBtn.SetActive(false);
                        _goButton.SetActive(true);
                    }
                    _targetCostLabel.gameObject.SetActive(false);
                }
            }
            else
            {
                // Progress text is capped at the target, e.g. step 120 with payNum 100 shows
                // "100/100".
                if (Info.info.step > Info.def.payNum)
                {
                    _targetCostLabel.text = Info.def.payNum.ToString() + "/" + Info.def.payNum.ToString();
                }
                else
                {
                    _targetCostLabel.text = Info.info.step.ToString() + "/" + Info.def.payNum.ToString();
                }
                string tranIdStr;
                uint tranId = 0;
                // A non-zero "mailId" entry hides both buttons. A non-numeric value makes
                // Convert.ToUInt32 throw a FormatException.
                if (Info.def.passHotData.TryGetValue("mailId", out tranIdStr) && !string.IsNullOrEmpty(tranIdStr))
                {
                    tranId = Convert.ToUInt32(tranIdStr);
                }
                // Claimed rows show a greyed receive button. Rows whose step has reached payNum
                // show an active one, and all others show the go button.
                if (tranId == 0)
                {
                    if (ActivityManager.IsGetAwardOver(Info.info, Info.def))
                    {
                        _goButton.SetActive(false);
                        _receiveBtn.SetActive(true);
                        _receiveBtn.GetComponent<UISprite>().SetGray(true);
                    }
                    else if (IsStepGreaterTarget(Info))
                    {
                        _goButton.SetActive(false);
                        _receiveBtn.SetActive(true);
                        _receiveBtn.GetComponent<UISprite>().SetGray(false);
                    }
                    else
                    {
                        _goButton.SetActive(true);
                        _receiveBtn.SetActive(false);
                    }
                }
                else
                {
                    _receiveBtn.SetActive(false);
                    _goButton.SetActive(false);
                }
            }
        }

        [ReplaceFunction]
        static void OnEnable(ActivityPayPrizeItem source)
        {
            __Hotfix_OnEnable.Invoke(source);
            // One static handler serves every row; it finds its row from the clicked button's
            // parent.
            UIEventListener.Get(source.transform.Find("GoButton").gameObject).onClick += OnClickGoBtn;
        }
        [ReplaceFunction]
        static void OnDisable(ActivityPayPrizeItem source)
        {
            __Hotfix_OnDisable.Invoke(source);
            UIEventListener.Get(source.transform.Find("GoButton").gameObject).onClick -= OnClickGoBtn;
        }

        /// <summary>
        /// True once step reaches or passes payNum; for example, step 100 against payNum 100 is
        /// true.
        /// </summary>
        static bool IsStepGreaterTarget(ActivityPayPrizeItemInfo info)
        {
            return info.info.step >= info.def.payNum;
        }

        /// <summary>
        /// A non-zero "tran" entry jumps to that destination through PanelGoToUtil. Otherwise, or
        /// on an empty entry, the pay panel opens.
        /// </summary>
        private static void OnClickGoBtn(GameObject go)
        {
            var parent = go.transform.parent.GetComponent<ActivityPayPrizeItem>();
            string tranIdStr;
            uint tranId = 0;
            if (parent.Info.def.passHotData.TryGetValue("tran", out tranIdStr) && !string.IsNullOrEmpty(tranIdStr))
            {
                tranId = Convert.ToUInt32(tranIdStr);
            }
            if (tranId != 0)
            {
                Dalnoro.App.Utils.PanelGoToUtil.GoTo(tranId);
                return;
            }
            UIManager.ShowModule("PayPanel");
        }

        /// <summary>
        /// Any open state other than 2 shows the ended tip and stops. Single-claim rows request the
        /// award when claimable, otherwise show a claimed or not-reached tip, and always return
        /// here.
        /// </summary>
        [ReplaceFunction]
        static void OnClikcReceive(ActivityPayPrizeItem source, GameObject go)
        {
            var Info = source.Info;
            byte state = (byte)ActivityManager.GetActivityOpenState(source.Info.info);
            if (state != 2)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"));
                return;
            }
            if (HotActivityPayPrizeDefinitionUtil.IsSingleAndNeedGet(Info.def))
            {
                if (HotActivityPayPrizeHandler.IsCanGetSingleAndNeedGet(source.Info.info, source.Info.def))
                {
                    ActivityManager.ReqGetActivityAward(Info.def.id, Info.def.subId);
                    return;
                }
                else if (ActivityManager.IsGetAwardOver(source.Info.info, source.Info.def))
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("已领取"));
                }
                else
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("未到达领取条件"));
                }
                return;
            }
            __Hotfix_OnClikcReceive.Invoke(source, go);
        }
    }
}
