/*
 * Builds the lab task list for one activity, keeps it in step with award events, and serves a
 * claim-all button. Awake adds the looping scroll view, so it must run before SvInit configures
 * that view and before Init fills it. Init stores the activity and lab data and calls RefreshList.
 * RefreshList keeps only tasks whose pile-prize data matches the activity's current sequence,
 * sorts them by claim state, and wraps each under the key "info" for the row items. While enabled,
 * the group reacts to award replies: a multi-task claim rebuilds the whole list, and a single
 * claim moves that row to the end and plays a reward animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.App.Quest;
using Dalnoro.App.Activity;
using Dalnoro.App.Util;
using Dalnoro.App.Loader;
using Dalnoro.Defined;
using Dalnoro.Utils;
using Dalnoro.App.Utils;
using Qingame.Utils;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ActivityNewDoctorLabTaskGroup : IGameHotFixItemInterface
    {
        /// <summary>
        /// Row template handed to ConfigScrollView; it is used for every task entry.
        /// </summary>
        public GameObject Item;
        private ActivityDoctorLabData _doctorData;
        private ActivityInfo _curActivityTask;

        private HotfixCurrencyLoopScrollView _taskSv;
        /// <summary>
        /// Pending two-frame wait before the reward animation panel opens; it is stopped on disable
        /// or when a newer award arrives.
        /// </summary>
        private Coroutine _coroutine;
        private GameObject _rewardBtn;
        /// <summary>
        /// Set by the claim-all click when it requests more than one task, and read by the next
        /// award reply to choose a full rebuild over the single-row update.
        /// </summary>
        private bool _isOneKey;

        public override void Awake()
        {
            _taskSv = transform.Find("TaskScroll").AddComponent<HotfixCurrencyLoopScrollView>();
            _taskSv.GetComponent<UIPanel>().addOrder = 6;
            _rewardBtn = transform.Find("RewardBtn").gameObject;
        }

        public void SvInit()
        {
            _taskSv.ConfigScrollView(Item, ArrangeDirection.VERTICAL, 166, 105, 0f, 1, false);
            _taskSv.immediatelyNum = 10;
        }

        public void Init(ActivityInfo activityInfo, ActivityDoctorLabData data)
        {
            _curActivityTask = activityInfo;
            _doctorData = data;
            RefreshList();
        }

        public void RefreshList()
        {
            // Clearing the flag here means that after any rebuild, the next award reply takes the
            // single-row path unless another multi-claim sets it again.
            _isOneKey = false;

            List<ActivityDoctorLabTaskItemInfo> infoList = new List<ActivityDoctorLabTaskItemInfo>();
            List<PilePrizeInfo> infoListData = ActivityManager.activityPilePrizeHandler.GetListById(_curActivityTask);
            // The sequence is compared as a string against each definition's passHotData, so only
            // tasks for the current round are listed.
            string seq = ActivityRewardShowUtil.GetSequence(_curActivityTask).ToString();
            for (int i = 0; i < _curActivityTask.definition.childList.Count; i++)
            {
                BaseChildActivityDefinition def = _curActivityTask.definition.childList[i];
                ActivityDoctorLabTaskItemInfo info = new ActivityDoctorLabTaskItemInfo();
                info.Init(_curActivityTask, _doctorData, infoListData.Find(x => x.subId == def.subId));
                // The type check is false for a null pInfo, so a child definition with no
                // pile-prize entry for its subId is dropped along with tasks from other sequences.
                if (info.pInfo is PilePrizeInfo && ActivityRewardShowUtil.IsEqualSequce(seq, (info.pInfo as PilePrizeInfo).Definition.passHotData))
                {
                    infoList.Add(info);
                }
            }
            infoList.Sort(Sort);

            var list = new List<HotfixCurrencyLoopBaseInfo>();
            for (int i = 0; i < infoList.Count; i++)
            {
                var item = new HotfixCurrencyLoopBaseInfo();
                item.hotfixExtendedDict = new Dictionary<string, object>();
                item.hotfixExtendedDict["info"] = infoList[i];
                // uid is the key the scroll view stores for each row.
                item.uid = infoList[i].DataId();
                list.Add(item);
            }
            _taskSv.Init(list, -1, true);
        }

        /// <summary>
        /// Orders rows by four keys in turn: claimable first, then tasks whose step is not
        /// complete, then unclaimed before claimed, then unlocked before locked. For example, if x
        /// can be claimed and y cannot, the result is -1 and x goes first. Equal on all four
        /// returns 0, and List.Sort is not stable, so tied rows may swap between rebuilds.
        /// </summary>
        private int Sort(ActivityDoctorLabTaskItemInfo x, ActivityDoctorLabTaskItemInfo y)
        {

            if (x.pInfo.CanGetAward != y.pInfo.CanGetAward)
            {
                if (!x.pInfo.CanGetAward)
                {
                    return 1;
                }
                return -1;
            }

            if (x.pInfo.IsStepComplete != y.pInfo.IsStepComplete)
            {
                if (x.pInfo.IsStepComplete)
                {
                    return 1;
                }
                return -1;
            }

            if (x.pInfo.hasGetAward != y.pInfo.hasGetAward)
            {
                if (x.pInfo.hasGetAward)
                {
                    return 1;
                }
                return -1;
            }

            if (x.IsUnLock() != y.IsUnLock())
            {
                if (!x.IsUnLock())
                {
                    return 1;
                }
                return -1;
            }

            return 0;
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            // Mirrors OnEnable so that a disabled group gets no list or award callbacks, and no
            // delayed panel opens after the group is hidden.
            ActivityManager.OnGetActivityListInfo -= OnActivityZeroInit;
            ActivityManager.OnGetActivityAwardEvent -= OnActivityAwardReceive;
            if (_coroutine != null)
            {
                Tick.StopCoroutineInvoke(_coroutine);
                _coroutine = null;
            }
            UIEventListener.Get(_rewardBtn).onClick -= OnRewardClick;
        }

        public override void OnEnable()
        {
            ActivityManager.OnGetActivityListInfo += OnActivityZeroInit;
            ActivityManager.OnGetActivityAwardEvent += OnActivityAwardReceive;
            UIEventListener.Get(_rewardBtn).onClick += OnRewardClick;
        }

        /// <summary>
        /// Gathers every distinct subId in the current sequence that is claimable and not yet
        /// exhausted, then sends a single request. That request carries the first subId and the
        /// whole comma-joined list. With subIds 3 and 7 it sends subId 3 with "3,7" and sets
        /// _isOneKey.
        /// </summary>
        private void OnRewardClick(GameObject go)
        {
            if (ActivityManager.GetActivityOpenState(_curActivityTask) != ActivityOpenState.Activity)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"), 1f);
                return;
            }
            List<uint> subIds = new List<uint>();
            List<PilePrizeInfo> infoListData = ActivityManager.activityPilePrizeHandler.GetListById(_curActivityTask);
            string seq = ActivityRewardShowUtil.GetSequence(_curActivityTask).ToString();
            for (int i = 0; i < infoListData.Count; i++)
            {
                PilePrizeInfo info = infoListData[i];
                if (ActivityRewardShowUtil.IsEqualSequce(seq, info.Definition.passHotData))
                {
                    if (info.CanGetAward && !ActivityManager.IsGetAwardOver(_curActivityTask, info.Definition))
                    {
                        if (!subIds.Contains(info.subId))
                        {
                            subIds.Add(info.subId);
                        }
                    }
                }
            }
            if (subIds.Count > 0)
            {
                string success = StringUtil.UintArrayToString(subIds.ToArray(), ',');
                _isOneKey = subIds.Count > 1 ? true : false;
                ActivityManager.ReqGetActivityAward(_curActivityTask.id, subIds[0], success);
            }
            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("当前无可领取任务"), 1f);
            }
        }

        /// <summary>
        /// Replies for other activities are ignored; a reply matching either the activity id or the
        /// lab data's activity id is handled.
        /// </summary>
        private void OnActivityAwardReceive(uint id, uint subId, string type)
        {
            if (id != _curActivityTask.id && id != _doctorData.activityId)
            {
                return;
            }

            if (_isOneKey)
            {
                RefreshList();
            }
            else
            {
                // The row is looked up by the replied subId; if it is not currently in the view,
                // no animation or reordering happens.
                var item = _taskSv.GetItem(subId);
                if (item != null)
                {
                    PreloadManager.AddUIModule("ActivityDoctorLabTaskGetAwardAnimPanel");
                    if (_coroutine != null)
                    {
                        Tick.StopCoroutineInvoke(_coroutine);
                    }
                    // The animation panel is shown at the claimed row's exp icon position, which
                    // is captured now, before the row is moved.
                    _coroutine = Tick.StartCoroutineInvoke(CoroutineInvoke(item.transform.Find("Tween/ExpIcon").position));
                    var datasList = _taskSv.datasList;
                    // Moves the claimed entry to the end of the data list. This is skipped when
                    // there are fewer than two entries or the entry is already last.
                    if(datasList != null && datasList.Count > 1)
                    {
                        int currentIndex = _taskSv.datasList.IndexOf(item.Info);
                        if(currentIndex != -1 && currentIndex != datasList.Count - 1)
                        {
                            _taskSv.datasList.RemoveAt(currentIndex);
                            _taskSv.datasList.Add(item.Info);
                            var itemsList = _taskSv.itemsList;
                            if(itemsList != null)
                            {
                                for(int i = 0;i < itemsList.Count;i++)
                                {
                                    for(int j = 0;j < itemsList[i].Count; j++)
                                    {
                                        var tmp = itemsList[i][j];
                                        // Only rows showing the moved index or later are rebound,
                                        // because earlier entries keep their positions. With five
                                        // entries and index 1 claimed, entries 2 to 4 shift up one
                                        // slot, and the claimed one lands at index 4.
                                        if (tmp.dataIndex < datasList.Count && tmp.dataIndex >= currentIndex)
                                        {
                                            var subItem = tmp.panel as ActivityNewDoctorLabTaskItem;
                                            tmp.Info = datasList[tmp.dataIndex];
                                            subItem.Init(datasList[tmp.dataIndex]);
                                            subItem.RefreshUI();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Waits two frames after the preload request before showing the reward animation panel.
        /// </summary>
        IEnumerator CoroutineInvoke(Vector3 position)
        {
            yield return null;
            yield return null;
            UIManager.ShowModule("ActivityDoctorLabTaskGetAwardAnimPanel", position);
        }

        /// <summary>
        /// A fresh activity list reply rebuilds the rows from current data.
        /// </summary>
        private void OnActivityZeroInit()
        {
            RefreshList();
        }

        public override void Start()
        {

        }
    }
}
