/*
 * Displays one cumulative-progress reward entry in a looping list, with a progress bar, a step
 * count, the reward icons and a claim or go-to button. Init only stores the
 * ActivityMonsterPilePrizeInfo read from the "info" key, so RefreshUI must run afterwards;
 * RefreshUI also runs on a server push for this activity. RefreshUI works out whether the reward
 * is already claimed, fills the step text and bar, grays the icons when it is claimed, and chooses
 * which button to show. Clicking claim rechecks the open state, claimed state and completion
 * before requesting the award, and the go-to button jumps to the activity's tran target.
 */
using System.Collections.Generic;
using Dalnoro.App.Cache;
using Dalnoro.App.Quest;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Hotfix;
using UnityEngine;
using Dalnoro.Enums;
using Dalnoro.Mount;
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using Dalnoro.App.Award;

namespace Dalnoro.Module
{
    public class ActivityReturnPlayerPilePrizeItem: IGameHotFixLoopItemInterface
    {
        private ActivityMonsterPilePrizeInfo Info;

        private UILabel _setpLabel;
        private UILabel _desLabel;
        private UIGrid _grid;
        private UIScrollView _uiSv;

        private ListCache<CommonIcon> _iconList;
        private UIProgressBar bar;

        public override void Awake()
        {
            Transform bg = gameObject.transform;
            _iconList = new ListCache<CommonIcon>();

            _desLabel = bg.Find("DesLabel").GetComponent<UILabel>();
            _setpLabel = bg.Find("Bar/Label").GetComponent<UILabel>();
            bar = bg.Find("Bar").GetComponent<UIProgressBar>();

            _uiSv = bg.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = bg.Find("ScrollView/Grid").GetComponent<UIGrid>();

            UIUtil.UpdatePanelOrder(_uiSv.GetComponent<UIPanel>(), 1);
        }

        public override void Init(object obj)
        {
            HotfixCurrencyLoopBaseInfo info = obj as HotfixCurrencyLoopBaseInfo;
            // The dictionary indexer requires an "info" key, and obj must be a
            // HotfixCurrencyLoopBaseInfo; other input does not leave a null Info the way a failed
            // lookup does in the sibling item.
            Info = info.hotfixExtendedDict["info"] as ActivityMonsterPilePrizeInfo;
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
            if (_iconList != null)
            {
                _iconList.OnDisable();
            }
            // The claim button is optional and looked up by name, while GoButton is expected on
            // every item; removals mirror the additions made in OnEnable.
            Transform getBtn = gameObject.transform.Find("GetAwardBtn");
            if (getBtn != null)
            {
                UIEventListener.Get(getBtn.gameObject).onClick -= OnClickAward;
            }
            UIEventListener.Get(gameObject.transform.Find("GoButton")).onClick -= OnClickGoto;
        }

        public override void OnEnable()
        {
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
            Transform getBtn = gameObject.transform.Find("GetAwardBtn");
            if (getBtn != null)
            {
                UIEventListener.Get(getBtn.gameObject).onClick += OnClickAward;
            }
            UIEventListener.Get(gameObject.transform.Find("GoButton")).onClick += OnClickGoto;
        }

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        public override void RefreshUI()
        {
            // The claimed flag drives only the step text and icon gray state; the button state
            // below comes from pInfo's CanGetAward and hasGetAward.
            bool isGet = IsGetAward();
            RefreshStep(isGet);
            RefreshList(isGet);
            Transform goBtn = this.gameObject.transform.Find("GoButton");
            Transform getAward = this.gameObject.transform.Find("GetAwardBtn");

            // Mail-delivered rewards never show the claim button, only the go-to button when tran
            // is non-zero.
            if (!Info.activityDef.isMail)
            {
                UILabel btnLabel = getAward.Find("DesLabel").GetComponent<UILabel>();
                getAward.gameObject.SetActive(true);
                goBtn.gameObject.SetActive(false);
                if (Info.pInfo.CanGetAward)
                {
                    //可以领取
                    getAward.gameObject.GetComponent<UISprite>().SetGray(false);
                    btnLabel.text = LangDefined.GetText("领取");
                }
                else
                {
                    if (Info.pInfo.hasGetAward)
                    {
                        //已领取
                        getAward.gameObject.GetComponent<UISprite>().SetGray(true);
                        btnLabel.text = LangDefined.GetText("已领取");
                    }
                    else
                    {
                        // Not claimable and not yet claimed: the claim button is replaced by the
                        // go-to button if a target exists.
                        bool toFlag = Info.activityDef.tran != 0;
                        goBtn.gameObject.SetActive(toFlag);
                        getAward.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                bool flag = Info.activityDef.tran != 0;
                goBtn.gameObject.SetActive(flag);
                getAward.gameObject.SetActive(false);
            }
        }


        public override void Start()
        {
        }

        private void RefreshStep(bool isGet)
        {
            _desLabel.text = Info.activityDef.des;
            long step = 0;
            long maxStep = 0;

            // The handler fills step and maxStep by reference; the bar value is their ratio, e.g.
            // 3 of 5 gives 0.6.
            ActivityManager.activityPilePrizeHandler.GetActivityStep(Info.pInfo, ref step, ref maxStep);

            _setpLabel.text = TextUtil.ShowGetNum(step) + "/" + TextUtil.ShowGetNum(maxStep);

            bar.value = (float)step / (float)maxStep;

            bool isRound = Info.activityDef.isRound;
            // Non-round entries with a counted limit above one append claimed times over the limit
            // to the description.
            if (isRound == false)
            {
                //用次数显示
                int[] limitArray = Info.activityDef.GetLimit();
                int timesLimit = limitArray[0];
                int state = limitArray[1];
                if (state == 1 && timesLimit > 1)
                {
                    //有次数限制
                    _desLabel.text += string.Format(LangDefined.GetText("(奖励:{0}/{1})"), Info.pInfo.getTimes, timesLimit);
                }
            }
            else
            {
                //用轮次显示
                if (Info.activityDef.additional != 0)
                {
                    if (isGet)
                    {
                        _setpLabel.text = TextUtil.ShowGetNum(step) + "/" + TextUtil.ShowGetNum(maxStep);
                    }
                    string extendRelationId;
                    // Round entries with a non-zero additional append the remaining reward count
                    // only when the activity's passHotData has a non-empty "extendRelationId"; the
                    // remainder is clamped at 0, e.g. limit 5 with 7 claims shows 0.
                    if (Info.activityInfo != null && Info.activityInfo.definition.passHotData.TryGetValue("extendRelationId", out extendRelationId)
                    && !string.IsNullOrEmpty(extendRelationId))
                    {
                        int[] limitArray = Info.activityDef.GetLimit();
                        int timesLimit = limitArray[0];
                        int state = limitArray[1];
                        if (state == 1 && timesLimit > 1)
                        {
                            //有次数限制
                            int temp = timesLimit - Info.pInfo.getTimes;
                            if (temp < 0)
                            {
                                temp = 0;
                            }
                            _desLabel.text += string.Format(LangDefined.GetText("(剩余奖励{0}次)"), temp);
                        }
                    }
                }
            }
        }

        private bool IsGetAward()
        {
            // The base claim limit is the first GetLimit value; when passHotData holds both
            // "awardId" and "roundNum", it grows by step times roundNum, e.g. 2 + 3 × 1 = 5.
            int[] limitArray = Info.activityDef.GetLimit();
            int timesLimit = limitArray[0];
            string awardId;
            string roundNum;
            if (Info != null && Info.activityInfo != null && Info.activityDef != null && Info.activityDef.passHotData != null 
                && Info.activityDef.passHotData.TryGetValue("awardId", out awardId) 
                && Info.activityDef.passHotData.TryGetValue("roundNum", out roundNum))
            {
                timesLimit += (int)Info.activityInfo.step * roundNum.ToInt32();
            }

            int state = limitArray[1];
            bool isGet = false;
            //数量限制
            int mTimes = Info.pInfo.getTimes;
            // Claimed when the limit is counted and reached; otherwise, with a non-zero
            // additional, claimed once claims reach CurrentStep / additional + 1 using integer
            // division, e.g. step 250 and additional 100 need 3 claims.
            if (state == 1 && mTimes >= timesLimit)
            {
                isGet = true;
            }
            else
            {
                //进度限制
                if (Info.activityDef.additional != 0)
                {
                    long mStep = Info.pInfo.CurrentStep / Info.activityDef.additional + 1;
                    if (mTimes >= mStep)
                    {
                        isGet = true;
                    }
                    else
                    {
                        isGet = false;
                    }
                }
            }

            return isGet;
        }

        private void RefreshList(bool isGet)
        {
            // Every grid child is hidden first and one pooled icon per reward is shown again, so
            // icons left from a longer list stay hidden.
            NGUITools.SetActiveChildren(_grid.gameObject, false);

            if (Info.activityDef.getList != null)
            {
                int idx = 0;
                List<AwardInfoDefinition> list = Info.activityDef.getList.list;
                for (int i = 0; i < list.Count; i++)
                {
                    AwardInfoDefinition defInfo = list[i];

                    CommonIcon icon;

                    if (idx >= _iconList.Count)
                    {
                        CommonIcon newIcon = GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
                        _iconList.Add(newIcon);
                    }
                    icon = _iconList[idx];
                    
                    // Called on every refresh for reused icons, so the component is added only
                    // when the icon does not have it yet.
                    if (icon.GetComponent<TwoDragScrollView>() == null)
                        icon.AddComponent<TwoDragScrollView>();

                    icon.isTrigger = true;
                    // Claimed rewards show their icons selected and gray.
                    icon.isSelect = isGet;
                    icon.SetGray(isGet);
                    icon.gameObject.SetActive(true);

                    UIUtil.UpdateIconShow(icon,
                        defInfo.id,
                        defInfo.type,
                        defInfo.count, false, icon.gameObject, TipsTriggerType.GetItemLong, 2);
                    icon.SetGetNum(defInfo.count);
                    idx++;
                }

                _grid.Reposition();
                _uiSv.ResetPosition();
            }
        }

        private void OnServicePushActivityChange(uint id, bool arg2)
        {
            // Only pushes for this entry's activity id trigger a full refresh.
            if (id == Info.activityDef.id)
            {
                this.RefreshUI();
            }
        }

        private void OnClickAward(GameObject go)
        {
            // The claim checks mirror RefreshUI: open state, then the computed claimed state, then
            // task completion; the request uses the activity info id with the progress entry's
            // subId.
            var isGet = IsGetAward();
            if (Dalnoro.App.Activity.ActivityManager.GetActivityOpenState(Info.activityInfo) != Dalnoro.App.Activity.ActivityOpenState.Activity)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动不在开启时间"), 1f);
                return;
            }

            if (isGet)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("奖励已领取"), 1f);
                return;
            }

            if (Info.pInfo.CanGetAward == false)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("任务尚未完成"), 1f);
                return;
            }
            ActivityManager.ReqGetActivityAward(Info.activityInfo.id, Info.pInfo.subId);
        }

        private void OnClickGoto(GameObject go)
        {
            uint target = Info.activityDef.tran;
            // A zero tran means no destination, so the click does nothing.
            if (target != 0)
            {
                PanelGoToUtil.GoTo(target);
            }
        }
    }
}
