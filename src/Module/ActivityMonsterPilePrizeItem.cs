/*
 * Renders one row of an accumulated-prize activity: its description, step progress, reward icons,
 * and either a claim button or a go-to button. Init takes an ActivityMonsterPilePrizeInfo from the
 * "Info" entry. RefreshUI asks IsGetAward whether the reward is already claimed, and RefreshStep
 * and RefreshList both use that flag. The buttons instead follow isMail and the progress flags
 * CanGetAward and hasGetAward. While enabled, the item refreshes on activity pushes whose id
 * matches its definition, and it either requests the award after open-state, claimed and
 * completion checks or jumps to the tran target. OnEnable and OnDisable add and remove the same
 * handlers and must stay paired.
 */
using UnityEngine;

using System.Collections.Generic;

using System;


using Dalnoro.Hotfix;

using Dalnoro.Mount;

using Dalnoro.App.Utils;

using Dalnoro.App.Activity;

using Dalnoro.App.Cache;

using Dalnoro.App.UI;


using Dalnoro.Defined;

using Dalnoro.App.Quest;

using Dalnoro.Enums;

using Dalnoro.UI;

using Dalnoro.App;




namespace Dalnoro.Module
{
    public class ActivityMonsterPilePrizeItem : IGameHotFixLoopItemInterface
    {
        /// <summary>
        /// Set by Init; RefreshUI, the push handler and both click handlers read it, so Init has to
        /// run before any of them.
        /// </summary>
        private ActivityMonsterPilePrizeInfo Info;

        UILabel _setpLabel;
        UILabel _desLabel;
        UIGrid _grid;
        UIScrollView _uiSv;

        /// <summary>
        /// Icons are created lazily by RefreshList and kept for reuse by index.
        /// </summary>
        ListCache<CommonIcon> _iconList;

        public override void Awake()
        {
            Transform trans = gameObject.transform;

            _iconList = new ListCache<CommonIcon>();
            _desLabel = trans.Find("DesLabel").GetComponent<UILabel>();
            _setpLabel = trans.Find("SetpLabel").GetComponent<UILabel>();
            _uiSv = trans.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = trans.Find("ScrollView/Grid").GetComponent<UIGrid>();
            UIUtil.UpdatePanelOrder(_uiSv.GetComponent<UIPanel>(), 1);
        }

        public override void Init(object obj)
        {
            Info = (obj as HotfixCurrencyLoopBaseInfo).hotfixExtendedDict["Info"] as ActivityMonsterPilePrizeInfo;
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            // Removes exactly what OnEnable added; GetAwardBtn may be missing, so it is checked
            // for null, while GoButton is looked up without a check.
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;

            if (_iconList != null)
            {
                _iconList.OnDisable();
            }

            Transform t = gameObject.transform.Find("GetAwardBtn");
            if (t != null)
            {
                UIEventListener.Get(t.gameObject).onClick -= OnClickAward;
            }
            UIEventListener.Get(gameObject.transform.Find("GoButton").gameObject).onClick -= OnClickGoto;

        }

        public override void OnEnable()
        {
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
            Transform t = gameObject.transform.Find("GetAwardBtn");
            if (t != null)
            {
                UIEventListener.Get(t.gameObject).onClick += OnClickAward;
            }
            UIEventListener.Get(gameObject.transform.Find("GoButton").gameObject).onClick += OnClickGoto;
        }

        public override void OnItemSelected(bool flag)
        {

        }

        public override void PlayStartTween(float delay, float time)
        {

        }

        public override void RefreshUI()
        {
            bool isGet = IsGetAward();
            RefreshStep(isGet);
            RefreshList(isGet);

            Transform gotoTrans = gameObject.transform.Find("GoButton");
            Transform awardGO = gameObject.transform.Find("GetAwardBtn");

            // Buttons follow the progress flags, not the isGet value computed above; CanGetAward
            // is checked before hasGetAward, and when neither holds the claim button hides and the
            // go-to button shows only for a non-zero tran.
            if (Info.activityDef.isMail == false)
            {
                UILabel buttonLabel = awardGO.Find("Label").GetComponent<UILabel>();
                awardGO.gameObject.SetActive(true);
                gotoTrans.gameObject.SetActive(false);
                if (Info.pInfo.CanGetAward == true)
                {
                    awardGO.gameObject.GetComponent<UISprite>().SetGray(false);
                    buttonLabel.text = LangDefined.GetText("领取");
                }
                else if (Info.pInfo.hasGetAward == true)
                {
                    awardGO.gameObject.GetComponent<UISprite>().SetGray(true);
                    buttonLabel.text = LangDefined.GetText("已领取");
                }
                else
                {
                    bool isShow = Info.activityDef.tran != 0;
                    gotoTrans.gameObject.SetActive(isShow);
                    awardGO.gameObject.SetActive(false);
                }
            }
            else
            {
                // Mail-delivered rewards never show a claim button, only the go-to button when
                // tran is non-zero.
                bool isShow = Info.activityDef.tran != 0;
                gotoTrans.gameObject.SetActive(isShow);
                awardGO.gameObject.SetActive(false);
            }
        }

        public override void Start()
        {
        }

        void RefreshStep(bool isGet)
        {
            _desLabel.text = Info.activityDef.des;
            long _value1 = 0;
            long _value2 = 0;
            // The handler fills both values from the progress info as current and target, shown as
            // "current/target".
            ActivityManager.activityPilePrizeHandler.GetActivityStep(Info.pInfo, ref _value1, ref _value2);
            _setpLabel.text = TextUtil.ShowGetNum(_value1) + "/" + TextUtil.ShowGetNum(_value2);
            if (Info.activityDef.isRound == false)
            {
                int[] _limitInfo = Info.activityDef.GetLimit();
                int getNum = _limitInfo[0];
                // Non-round definitions append the claim count only when the limit is enforced and
                // above 1, e.g. getTimes 1 with limit 3 appends 1/3.
                if (_limitInfo[1] == 1 && getNum > 1)
                {
                    _desLabel.text += string.Format(LangDefined.GetText("(奖励:{0}/{1})"), Info.pInfo.getTimes, getNum);
                }
            }
            else if (Info.activityDef.additional != 0)
            {
                if (isGet)
                {
                    _setpLabel.text = TextUtil.ShowGetNum(_value1) + "/" + TextUtil.ShowGetNum(_value2);
                }
                string extendRelationId;
                // Round definitions with a non-zero additional append the remaining claims only
                // when the activity's passHotData has a non-empty extendRelationId.
                if (Info.activityInfo != null && Info.activityInfo.definition.passHotData.TryGetValue("extendRelationId", out extendRelationId) && !string.IsNullOrEmpty(extendRelationId))
                {
                    int[] _limitInfo = Info.activityDef.GetLimit();
                    int getNum = _limitInfo[0];
                    if ((_limitInfo[1] == 1 && getNum > 1))
                    {
                        int remain = getNum - Info.pInfo.getTimes;
                        // Remaining claims are clamped at zero, e.g. limit 3 with getTimes 5 shows
                        // 0.
                        if (remain < 0)
                        {
                            remain = 0;
                        }
                        _desLabel.text += string.Format(LangDefined.GetText("(剩余奖励{0}次)"), remain);
                    }
                }
            }
        }

        bool IsGetAward()
        {
            int[] _limitInfo = Info.activityDef.GetLimit();
            // GetLimit gives the claim limit at index 0, and index 1 equal to 1 marks the limit as
            // enforced.
            int getNum = _limitInfo[0];

            string roundNum;
            string awardId;
            if (Info != null && Info.activityInfo != null && Info.activityDef != null && Info.activityDef.passHotData != null)
            {
                if (Info.activityDef.passHotData.TryGetValue("awardId", out awardId))
                {
                    if (Info.activityDef.passHotData.TryGetValue("roundNum", out roundNum))
                    {
                        // With both awardId and roundNum present, the limit grows by step times
                        // roundNum, e.g. base 2, step 3, roundNum 4 gives 14.
                        getNum += (int)Info.activityInfo.step * StringExtend.ToInt32(roundNum);
                    }
                }
            }


            bool isLimit = _limitInfo[1] == 1;
            bool isGet = false;
            int getTimes = Info.pInfo.getTimes;
            // Reaching an enforced limit counts as claimed whatever the round rule says.
            if (isLimit && getTimes >= getNum)
            {
                isGet = true;
            }
            else
            {
                if (Info.activityDef.additional != 0)
                {
                    // Integer division makes the round 1-based, e.g. CurrentStep 25 with
                    // additional 10 gives round 3, so 3 claims count as claimed and 2 do not; with
                    // additional 0 and the limit not reached, the result stays false.
                    var round = Info.pInfo.CurrentStep / Info.activityDef.additional + 1;
                    if (getTimes >= round)
                    {
                        isGet = true;
                    }
                    else
                        isGet = false;
                }
            }
            return isGet;
        }

        void RefreshList(bool isGet)
        {
            // All grid children are hidden first, and one icon per award is reactivated; with no
            // getList everything stays hidden and the grid is not repositioned.
            NGUITools.SetActiveChildren(_grid.gameObject, false);

            if (Info.activityDef.getList != null)
            {
                int cacheIndex = 0;
                List<AwardInfoDefinition> aiList = Info.activityDef.getList.list;

                for (int j = 0; j < aiList.Count; ++j)
                {
                    AwardInfoDefinition info = aiList[j];
                    CommonIcon icon;
                    if (cacheIndex >= _iconList.Count)
                    {
                        CommonIcon newIcon = GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
                        _iconList.Add(newIcon);
                    }
                    icon = _iconList[cacheIndex];
                    icon.AddComponent<TwoDragScrollView>();
                    icon.isTrigger = true;
                    // Claimed rewards show their icons selected and grayed.
                    icon.isSelect = isGet;
                    icon.SetGray(isGet);
                    icon.gameObject.SetActive(true);
                    UIUtil.UpdateIconShow(icon, info.id, info.type, info.count, false, icon.gameObject, TipsTriggerType.Longpress, 2);
                    icon.SetGetNum(info.count);
                    cacheIndex++;
                }

                _grid.Reposition();
                _uiSv.ResetPosition();
            }

        }

        void OnServicePushActivityChange(uint id, bool arg2)
        {
            // Pushes for other activities are ignored, and the match is against the definition's
            // id.
            if (id == Info.activityDef.id)
            {
                RefreshUI();
            }
        }

        //请求获取奖励
        void OnClickAward(GameObject go)
        {
            // The checks run in order (open state, already claimed, task done), and the first that
            // fails shows a tip and stops before any request is sent.
            bool isGet = IsGetAward();

            if (ActivityManager.GetActivityOpenState(Info.activityInfo) != ActivityOpenState.Activity)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动不在开启时间"), 1);
                return;
            }

            if (isGet == true)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("奖励已领取"), 1);
                return;
            }

            if (Info.pInfo.CanGetAward == false)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("任务尚未完成"), 1);
                return;
            }

            // The request uses the activity id plus the progress subId to name this row's reward.
            ActivityManager.ReqGetActivityAward(Info.activityInfo.id, Info.pInfo.subId, null, 0);
        }

        void OnClickGoto(GameObject go)
        {
            uint tran = Info.activityDef.tran;
            // A zero tran means no destination, so the click does nothing.
            if (tran != 0)
            {
                PanelGoToUtil.GoTo(tran);
            }

        }
    }
}
