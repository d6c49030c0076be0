/*
 * Shows a daily cumulative-pay activity: how much more must be paid to reach the current tier,
 * that tier's rewards, a background image, an optional unit model, and either a claim button or a
 * go button. Init looks up the activity and calls RefreshUI. RefreshUI picks the current tier with
 * GetCurDef and then redraws info, background, buttons and model in that order. Events subscribed
 * in OnEnable and removed in OnDisable call RefreshUI again, or call Init again when the activity
 * list arrives. No button handler redraws directly; redraws come only from Init and those event
 * handlers.
 */
using Dalnoro;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Qingame.Utils;
using System;
using UnityEngine;

namespace Dalnoro.Module
{
    class DailyPayPanel : IGameHotFixPanelInterface
    {
        private UIScrollView _sv;
        /// <summary>
        /// Amount still to pay for the current tier, clamped to 0..payNum, and 0 when there is no
        /// activity or no tier. Example: payNum 100 and step 30 give 70; step 150 gives -50,
        /// clamped to 0, which RefreshButton reads as the tier being reached.
        /// </summary>
        private int leftPayNum => this.curDef == null || this.acInfo == null ? 0
                : Mathf.Clamp((int) (this.curDef.payNum - this.acInfo.step), 0, this.curDef.payNum);
        private UIGrid grid;
        private GameObject awardBtn;
        private GameObject goBtn;
        private GameObject closeBtn;
        private UITexture bg;
        private ActivityInfo acInfo;
        /// <summary>
        /// Current tier chosen by GetCurDef; null once every tier is both reached and claimed.
        /// </summary>
        private ActivityDailyPayDefinition curDef;
        private UIPreviewLoader bgLoader;
        private UILabel leftPayNumLabel;
        /// <summary>
        /// Icons for the award grid, kept across refreshes; RefreshInfo reuses them by index and
        /// only ever grows the list.
        /// </summary>
        private ListCache<CommonIcon> awardIconList;
        private UIUnitResView _view;

        /// <summary>
        /// Looks up child widgets by fixed path names; Init and every refresh method rely on these
        /// references.
        /// </summary>
        public override void Awake()
        {
            this._sv = this.transform.Find("AwardScrollView").GetComponent<UIScrollView>();
            this.grid = this._sv.transform.Find("Grid").GetComponent<UIGrid>();
            this.awardBtn = this.transform.Find("AwardBtn").gameObject;
            this.goBtn = this.transform.Find("GoBtn").gameObject;
            this.closeBtn = this.transform.Find("CloseButton").gameObject;
            this.leftPayNumLabel = this.transform.Find("PayLabel").GetComponent<UILabel>();
            this.bg = this.transform.Find("Bg").GetComponent<UITexture>();
            this.awardIconList = new ListCache<CommonIcon>(this.grid.gameObject);
            // The view is added to UnitModel rather than found, and RefreshModel later loads a
            // unit into it or clears it.
            this._view = this.transform.Find("UnitModel").AddComponent<UIUnitResView>();
        }

        public override void Start()
        {

        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // The activity is fetched again on every Init, so a new activity list replaces the
            // cached info.
            this.acInfo = ActivityManager.GetActivityInfoByteType(HotfixActivityType.DailyPay);
            // Without the activity, acInfo stays null, and RefreshUI and the handlers that check
            // acInfo do nothing.
            if (this.acInfo == null)
            {
                Debugger.LogError("沒有每日累充活动!");
                return;
            }

            this.curDef = this.GetCurDef();
            this.RefreshUI();
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Every subscription made in OnEnable is removed here. The ActivityManager events are
            // reached through the type, so a handler left attached would keep refreshing the
            // hidden panel.
            UIEventListener.Get(this.awardBtn).onClick -= this.OnClickAwardBtn;
            UIEventListener.Get(this.goBtn).onClick -= this.OnClickGoBtn;
            UIEventListener.Get(this.closeBtn).onClick -= this.OnClickCloseBtn;
            ActivityManager.OnPayAmountEvent -= this.ActivityManager_OnPayAmountEvent;
            ActivityManager.OnServicePushActivityChange -= this.ActivityManager_OnServicePushActivityChange;
            ActivityManager.OnGetActivityListInfo -= this.ActivityManager_OnGetActivityListInfo;
            ActivityManager.OnGetActivityAwardEvent -= this.ActivityManager_OnGetActivityAwardEvent;
            this.awardIconList.OnDisable();
        }

        public override void OnEnable()
        {
            UIEventListener.Get(this.awardBtn).onClick += this.OnClickAwardBtn;
            UIEventListener.Get(this.goBtn).onClick += this.OnClickGoBtn;
            UIEventListener.Get(this.closeBtn).onClick += this.OnClickCloseBtn;
            ActivityManager.OnPayAmountEvent += this.ActivityManager_OnPayAmountEvent;
            ActivityManager.OnServicePushActivityChange += this.ActivityManager_OnServicePushActivityChange;
            ActivityManager.OnGetActivityListInfo += this.ActivityManager_OnGetActivityListInfo;
            ActivityManager.OnGetActivityAwardEvent += this.ActivityManager_OnGetActivityAwardEvent;
        }

        /// <summary>
        /// Only award results for this activity's id cause a refresh. Nothing happens when Init
        /// has not found the activity.
        /// </summary>
        private void ActivityManager_OnGetActivityAwardEvent(uint id, uint uid, string type)
        {
            if (this.acInfo != null && id == this.acInfo.id)
            {
                this.RefreshUI();
            }
        }

        /// <summary>
        /// A new activity list can change or remove the activity, so the whole lookup in Init is
        /// redone, not only the UI.
        /// </summary>
        private void ActivityManager_OnGetActivityListInfo()
        {
            this.Init();
        }

        private void ActivityManager_OnServicePushActivityChange(uint id, bool subid)
        {
            if (this.acInfo != null && id == this.acInfo.id)
            {
                this.RefreshUI();
            }
        }

        /// <summary>
        /// Any pay change refreshes, whatever the amount, because it can move step and with it the
        /// current tier and leftPayNum.
        /// </summary>
        private void ActivityManager_OnPayAmountEvent(int obj)
        {
            this.RefreshUI();
        }

        private void OnClickAwardBtn(GameObject go)
        {
            if (this.curDef != null)
            {
                // Only sends the claim request; the redraw comes from the award event for this
                // activity's id.
                ActivityManager.ReqGetActivityAward(this.curDef.id, this.curDef.subId);
            }
        }

        private void OnClickGoBtn(GameObject go)
        {
            // A tran of 0 is treated as no target, and the click does nothing.
            if (this.curDef != null && this.curDef.tran != 0)
            {
                PanelGoToUtil.GoTo(this.curDef.tran);
            }
        }

        private void OnClickCloseBtn(GameObject go)
        {
            UIManager.HideModule("DailyPayPanel");
        }

        /// <summary>
        /// Re-selects the tier first because step or claim state may have changed since the last
        /// draw; every later step reads curDef or leftPayNum.
        /// </summary>
        private void RefreshUI()
        {
            if (this.acInfo == null)
                return;

            this.curDef = this.GetCurDef();
            this.RefreshInfo();
            this.RefreshBG();
            this.RefreshButton();
            this.RefreshModel();
        }

        private void RefreshBG()
        {
            if (this.bgLoader == null)
                this.bgLoader = this.bg.transform.AddComponent<UIPreviewLoader>();

            // Skips reloading when the current texture's name already equals the image id as text,
            // so an unchanged background is not loaded again on each refresh.
            if (this.bg.mainTexture == null || this.bg.mainTexture.name != this.acInfo.definition.bgImgId.ToString())
            {
                this.bgLoader.Init("Preview/Activity", this.acInfo.definition.bgImgId);
            }
        }

        private void RefreshInfo()
        {
            // Shows leftPayNum followed by a localized unit text; with no tier this is 0.
            this.leftPayNumLabel.text = this.leftPayNum.ToString() + LangDefined.GetText("元");
            if (this.curDef != null)
            {
                // Icon i shows award i. Cached icons are reused by index, and new ones come from
                // the shared icon pool only when the list is too short. Example: 3 awards with 5
                // cached icons use icons 0-2 and hide 3-4; 6 awards reuse all 5 and add 1.
                var _awardList = this.curDef.getAwards.list;
                int i = 0;
                for (; i < _awardList.Count; i++)
                {
                    CommonIcon tempIcon = null;
                    if (i < this.awardIconList.Count)
                    {
                        tempIcon = this.awardIconList[i];
                    }
                    else
                    {
                        tempIcon = GameObjectPoolManager.iconCache.AddComponent(this.grid.gameObject);
                        this.awardIconList.Add(tempIcon);
                    }

                    tempIcon.gameObject.SetActive(true);
                    UIUtil.UpdateIcon(tempIcon, _awardList[i].id, _awardList[i].type, _awardList[i].count, true, true, 0, tempIcon.gameObject);
                }
                // Surplus icons stay in the list but are hidden, so a later tier with more awards
                // can reuse them.
                for (int j = i; j < this.awardIconList.Count; j++)
                {
                    this.awardIconList[j].gameObject.SetActive(false);
                }
            }
            // Runs even without a tier, so the grid and scroll view lay out whatever is visible.
            this.grid.Reposition();
            this._sv.ResetPosition();
        }

        private void RefreshButton()
        {
            // leftPayNum is 0 both for a reached tier and for no tier at all.
            if (this.leftPayNum <= 0)
            {
                if (ActivityManager.IsGetAwardOver(this.curDef))
                {
                    // The tier's reward is claimed, so both buttons hide. The panel then closes
                    // itself once the handler reports every reward of the activity claimed.
                    this.awardBtn.gameObject.SetActive(false);
                    this.goBtn.gameObject.SetActive(false);
                    if (HotfixActivityManager.activityDailyPayHandler.IsGetedAllAwardOver(this.acInfo))
                    {
                        UIManager.HideModule("DailyPayPanel");
                    }
                }
                else
                {
                    // Tier reached but not claimed: only the claim button shows.
                    this.awardBtn.gameObject.SetActive(true);
                    this.goBtn.gameObject.SetActive(false);
                }
            }
            else
            {
                // Still short of the tier: only the go button shows.
                this.goBtn.gameObject.SetActive(true);
                this.awardBtn.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Reads a unit id from the activity's extra data under the key unitImgId. A missing, empty
        /// or zero value clears the model view; any other value loads that unit.
        /// </summary>
        private void RefreshModel()
        {
            String strID;
            acInfo.definition.passHotData.TryGetValue("unitImgId", out strID);
            uint uid = 0;
            if (!String.IsNullOrEmpty(strID))
            {
                uid = strID.ToUInt32();
            }
            if (uid == 0)
            {
                this._view.Clear();
            }
            else
            {
                this._view.Init(uid);
            }
        }

        /// <summary>
        /// Returns the first child tier, in list order, that is either reached but unclaimed or not
        /// yet reached, so tiers both reached and claimed are skipped. Example: tiers 30, 100 and
        /// 300 with step 120, where 30 is claimed and 100 is not, return 100; if 100 were also
        /// claimed, 300 is returned. Returns null when every tier is reached and claimed.
        /// </summary>
        private ActivityDailyPayDefinition GetCurDef()
        {
            var list = this.acInfo.definition.childList;
            for (int i = 0; i < list.Count; i++)
            {
                var tempDef = list[i] as ActivityDailyPayDefinition;
                if (!ActivityManager.IsGetAwardOver(tempDef) && this.acInfo.step >= tempDef.payNum)
                {
                    return tempDef;
                }
                else if (this.acInfo.step < tempDef.payNum)
                {
                    return tempDef;
                }
            }
            return null;
        }

    }
}
