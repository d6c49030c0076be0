// Stand-in for the client's UI component ActivityDoctorLabMainGroup: kept to what the hot-fix uses. Its task button
// (ButtonGrid/TaskBtn, src's path) opens the lab panel's task group (ActivityDoctorLabPanel.OpenTaskGroup); its reward
// button (ButtonGrid/RewardBtn), which src's OnEnable wires itself, takes it back to the main group.
// Left empty: OnTime, OnEnable, OnDisable, OnActivityInit, RefreshPreview, RefreshState (drawing; the hot-fix's patches replace them);
// ShowRedNotify (drawing: the red tip on a button); OnClickReward (no src job reads what it does: src calls it after a level-up
// push and reads nothing back; the client's screen it opens is named nowhere in src).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.App.Activity
{
    public class ActivityDoctorLabMainGroup : MonoBehaviour
    {
        private void OnClickReward(object p1)
        {
        }

        private void RefreshPreview(ActivityDoctorLabRewardShowItem item, ActivityDoctorLabRewardShowItemInfo info)
        {
        }

        private void OnTime()
        {
        }

        private void OnEnable()
        {
        }

        private void OnDisable()
        {
        }

        private void OnActivityInit()
        {
        }

        private void RefreshState()
        {
        }

        private void ShowRedNotify(GameObject go, int type, uint[] ids, string tipName, int x, int y)
        {
        }

        private ActivityDoctorLabData _activityData;

        public void Init(ActivityInfo activity, ActivityDoctorLabData data, List<ActivityInfo> relateInfo)
        {
            _activityInfo = activity;
            _activityData = data;
        }

        private ActivityInfo _activityInfo;

        private ActivityDoctorLabRewardShowItem _rewardPreview;

        private ActivityDoctorLabRewardShowSv _rewardShowSv;

        private GameObject _taskBtn;

        private UILabel _timeLabel;

        public virtual void Awake()
        {
            InitFields();
            UIEventListener.Get(_taskBtn).onClick += OnClickTask;
        }

        private void OnClickTask(GameObject go)
        {
            GetComponentInParent<Module.ActivityDoctorLabPanel>().OpenTaskGroup();
        }

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _rewardPreview = transform.Find("rewardPreview").GetComponent<ActivityDoctorLabRewardShowItem>();
            _rewardShowSv = transform.Find("rewardShowSv").GetComponent<ActivityDoctorLabRewardShowSv>();
            _taskBtn = transform.Find("ButtonGrid/TaskBtn").gameObject;
            _timeLabel = transform.Find("timeLabel").GetComponent<UILabel>();
        }
    }
}
