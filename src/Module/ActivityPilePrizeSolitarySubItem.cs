using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.Quest;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityPilePrizeSolitarySubItem : IGameHotFixLoopItemInterface
    {
        /// <summary>
        /// 信息
        /// </summary>
        ActivityPilePrizeItemInfo _info;

        private UILabel _setpLabel;
        private UILabel _desLabel;
        private UIGrid _grid;
        private UIScrollView _uiSv;

        private GameObject _gotoButton;
        private GameObject _getButton;
        private GameObject _geted;

        private ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>();

        /// <summary>
        /// 窗口组件初始化,
        /// </summary>
        public override void Awake()
        {
            Transform trans = gameObject.transform;
            _desLabel = trans.Find("DesLabel").GetComponent<UILabel>();
            _setpLabel = trans.Find("SetpLabel").GetComponent<UILabel>();
            _uiSv = trans.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = trans.Find("ScrollView/Grid").GetComponent<UIGrid>();

            _gotoButton = trans.Find("GotoButton").gameObject;
            _getButton = trans.Find("GetButton").gameObject;
            _geted = trans.Find("Geted").gameObject;

            // The nested scroll view's UIPanel order is adjusted with 1 so that the icons draw
            // within the item.
            UIUtil.UpdatePanelOrder(_uiSv.GetComponent<UIPanel>(), 1);
        }

        /// <summary>
        /// 当数据发生变化时，会被调用到
        /// </summary>
        /// <param name="obj"></param>
        public override void Init(object obj)
        {
            HotfixCurrencyLoopBaseInfo hclbInfo = obj as HotfixCurrencyLoopBaseInfo;
            // The key here is "Info", unlike the "info" key used by the pay-prize item. It must
            // match what ActivityPilePrizeSolitarySubPanel writes.
            _info = hclbInfo.hotfixExtendedDict["Info"] as ActivityPilePrizeItemInfo;
        }

        /// <summary>
        /// 当窗口被销毁时执行
        /// </summary>
        public override void OnDestory()
        {
        }

        /// <summary>
        /// 当窗口移除时执行
        /// </summary>
        public override void OnDisable()
        {
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
            if (_iconList != null)
            {
                _iconList.OnDisable();
            }
            UIEventListener.Get(_getButton).onClick -= OnGetClick;
            UIEventListener.Get(_gotoButton).onClick -= OnGotoClick;
        }

        /// <summary>
        /// 当窗口被添加时执行
        /// </summary>
        public override void OnEnable()
        {
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
            UIEventListener.Get(_getButton).onClick += OnGetClick;
            UIEventListener.Get(_gotoButton).onClick += OnGotoClick;
        }

        /// <summary>
        /// 窗口选中时事件
        /// </summary>
        /// <param name="flag"></param>
        public override void OnItemSelected(bool flag)
        {

        }

        /// <summary>
        /// 播放开始动画
        /// </summary>
        /// <param name="delay"></param>
        /// <param name="time"></param>
        public override void PlayStartTween(float delay, float time)
        {
        }

        /// <summary>
        /// 强制刷新item
        /// </summary>
        public override void RefreshUI()
        {
            // isGet is computed once and passed on, so the progress text, icon state and controls
            // all agree.
            bool isGet = IsGetAward();
            RefreshStep(isGet);
            RefreshList(isGet);
            //接收活动按钮
            if (_info.activityDef.isMail == true)
            {
                bool isRikState = _info.activityDef.tran != 0;
                _gotoButton.SetActive(isRikState);          //活动尚未完成
                _geted.SetActive(false);
                _getButton.SetActive(false);
            }
            else
            {
                // The order of checks matters. The claimed mark wins, then the claim button when
                // the task reports CanGetAward, and otherwise go-to if a transfer exists.
                if (isGet == true)
                {
                    _geted.SetActive(true);
                    _getButton.SetActive(false);
                    _gotoButton.SetActive(false);
                }
                else if (_info.pInfo.CanGetAward == true)
                {
                    _getButton.SetActive(true);         //已经完成但未领奖
                    _geted.SetActive(false);
                    _gotoButton.SetActive(false);
                }
                else
                {
                    //是否有传送
                    bool isRikState = _info.activityDef.tran != 0;
                    _gotoButton.SetActive(isRikState);          //活动尚未完成
                    _geted.SetActive(false);
                    _getButton.SetActive(false);
                }
            }
        }

        /// <summary>
        /// 窗口组件的每个update执行之前会被调用
        /// </summary>
        public override void Start()
        {
        }

        /// <summary>
        /// 刷新描述及滚动条
        /// </summary>
        /// <param name="isGet"></param>
        private void RefreshStep(bool isGet)
        {
            _desLabel.text = _info.activityDef.des;
            _setpLabel.text = "";

            long nowStep = 0;   //当前活动进度
            long limitStep = 0; //进度上限
            // The handler fills both values by ref from the task's progress. For example, 3 and 10
            // display as "3/10" after TextUtil.ShowGetNum formatting.
            ActivityManager.activityPilePrizeHandler.GetActivityStep(_info.pInfo, ref nowStep, ref limitStep);
            _setpLabel.text = TextUtil.ShowGetNum(nowStep) + "/" + TextUtil.ShowGetNum(limitStep);


            //限制次数
            if (_info.activityDef.isRound == false)
            {
                int[] limtDay = _info.activityDef.GetLimit();
                int limitDayNum = limtDay[0];
                if (limtDay[1] == 1 && limitDayNum > 1)
                {
                    _desLabel.text += string.Format(LangDefined.GetText("(奖励:{0}/{1})"), _info.pInfo.getTimes, limitDayNum);
                }
            }
            //每日限制不限次数,第一次计数开始，连续奖励
            else
            {
                // Round tasks with additional equal to 0 get no suffix after the progress text.
                if (_info.activityDef.additional != 0)
                {
                    if (isGet == true)
                    {
                        _setpLabel.text = TextUtil.ShowGetNum(nowStep) + "/" + TextUtil.ShowGetNum(limitStep);
                    }

                    string extendRelationId;
                    // If the activity has a non-empty extendRelationId, the remaining count is
                    // shown instead of taken/limit. It is clamped at 0, so a limit of 3 with
                    // getTimes 5 shows 0.
                    if (_info != null && _info.activityInfo != null && _info.activityInfo.definition.passHotData.TryGetValue("extendRelationId", out extendRelationId) && string.IsNullOrEmpty(extendRelationId) == false)
                    {
                        int[] limtDay = _info.activityDef.GetLimit();
                        int limitDayNum = limtDay[0];
                        if (limtDay[1] == 1 && limitDayNum > 1)
                        {
                            int leftReset = limitDayNum - _info.pInfo.getTimes;
                            if (leftReset < 0)
                            {
                                leftReset = 0;
                            }
                            _desLabel.text += string.Format(LangDefined.GetText("(剩余奖励{0}次)"), leftReset);
                        }
                    }
                    else
                    {
                        int[] limtDay = _info.activityDef.GetLimit();
                        int limitDayNum = limtDay[0];
                        if (limtDay[1] == 1 && limitDayNum > 1)
                        {
                            _desLabel.text += string.Format(LangDefined.GetText("(奖励:{0}/{1})"), _info.pInfo.getTimes, limitDayNum);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 返回是否获取奖励
        /// </summary>
        /// <returns></returns>
        private bool IsGetAward()
        {
            // Index 0 of GetLimit holds the claim limit, and index 1 equal to 1 marks a repeating
            // limit.
            int[] limtDay = _info.activityDef.GetLimit();
            int limitDayNum = limtDay[0];
            bool isLoop = limtDay[1] == 1;
            if (_info != null && _info.activityInfo != null && _info.activityDef != null && _info.activityDef.passHotData != null)
            {
                string awardId;
                string roundNum;
                if (_info.activityDef.passHotData.TryGetValue("awardId", out awardId) && _info.activityDef.passHotData.TryGetValue("roundNum", out roundNum))
                {           
                     // When both awardId and roundNum are present, the limit grows with the
                     // activity step. For example, limit 2, step 3 and roundNum 1 give 2 + 3×1 =
                     // 5.
                     limitDayNum = limitDayNum + (int)_info.activityInfo.step * roundNum.ToInt32();               
                }
            }

            
            bool isGet = false;
            int nowGetNum = _info.pInfo.getTimes;
            // A repeating task counts as claimed once getTimes reaches the possibly enlarged
            // limit.
            if (isLoop == true && nowGetNum >= limitDayNum)
            {
                isGet = true;
            }
            else
            {
                if (_info.activityDef.additional != 0)
                {
                    //循环次数
                    long loopNum = ((QuestInfo)_info.pInfo).CurrentStep / _info.activityDef.additional + 1;

                    if (nowGetNum >= loopNum)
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

        /// <summary>
        /// 刷新奖励列表
        /// </summary>
        private void RefreshList(bool isGet)
        {
            // All grid children are hidden first, and each award then reactivates one icon. Cached
            // icons beyond the award count therefore stay hidden.
            NGUITools.SetActiveChildren(_grid.gameObject, false);
            //奖励创建
            if (_info.activityDef.getList != null)
            {
                int index = 0;
                List<AwardInfoDefinition> itemList = _info.activityDef.getList.list;
                for (int i = 0, count = itemList.Count; i < count; i++)
                {
                    AwardInfoDefinition awardDef = itemList[i];
                    CommonIcon icon;
                    // The cache only grows. A new pooled icon is added under the grid when the
                    // index passes the current count.
                    if (index >= _iconList.Count)
                    {
                        CommonIcon awardObj = GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
                        _iconList.Add(awardObj);
                    }
                    icon = _iconList[index];
                    icon.AddComponent<TwoDragScrollView>();
                    icon.isTrigger = true;
                    // The claimed state both selects and grays every award icon of this task.
                    icon.isSelect = isGet;
                    icon.SetGray(isGet);
                    icon.gameObject.SetActive(true);
                    UIUtil.UpdateIconShow(icon, awardDef.id, awardDef.type, awardDef.count, false, icon.gameObject);
                    icon.SetGetNum(awardDef.count);
                    index = index + 1;
                }
                // Reposition lays the grid out immediately, and ResetPosition puts the inner view
                // back at its start.
                _grid.Reposition();
                _uiSv.ResetPosition();
            }
            
        }

        /// <summary>
        /// 监听活动状态推送
        /// </summary>
        /// <param name="id"></param>
        /// <param name="arg2"></param>
        private void OnServicePushActivityChange(uint id, bool arg2)
        {
            // The comparison is made against the task definition's id held in
            // _info.activityDef.id.
            if (id == _info.activityDef.id)
            {
                RefreshUI();
            }
        }


        private void OnGetClick(GameObject go)
        {
            bool isGet = IsGetAward();      
            // The checks run in this order: the activity must be open, the reward must not already
            // be taken, and the task must be complete. Only then is the award requested with the
            // activity id and the task's subId.
            if (ActivityManager.GetActivityOpenState(_info.activityInfo) != Dalnoro.App.Activity.ActivityOpenState.Opening)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动不在开启时间"), 1.0f);
            }
            else if(isGet == true)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("奖励已领取"), 1.0f);
            }
            else if(_info.pInfo.CanGetAward == false)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("任务尚未完成"), 1.0f);
            }
            else
            {
                ActivityManager.ReqGetActivityAward(_info.activityInfo.id, _info.pInfo.subId);
            }
        }

        private void OnGotoClick(GameObject go)
        {
            uint tranId = _info.activityDef.tran;
            // A transfer id of 0 means there is no destination, and RefreshUI hides the go-to
            // button in that case.
            if (tranId != 0)
            {
                PanelGoToUtil.GoTo(tranId, null);
            }
        }
    }
}
