// Stand-in for the client's ActivityDoctorLabPanel: the lab activity panel. OpenMainGroup and OpenTaskGroup show their group
// (its MainGroup or TaskGroup child) with the activity, data and task activities Init kept; OpenUnlockGroup shows its unlock group
// (its UnlockGroup child, over the main group) with the data, whose way back (its close button, OnGoBackAction) is
// BackFormUnlockGroup, which hides it and shows the main group again; OnClose closes the panel.
// Left empty: Awake (its parts are found when first opened); OnEnable, OnDisable (the client's own event hooks: src reads nothing
// they set); Init (src's patch replaces it whole).
using System;
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.Notify;
using Dalnoro.App.UI;
using Dalnoro.Module;
using Dalnoro.Mount;
using Qingame.Utils;
using UnityEngine;
using wxb;

namespace Dalnoro.Module
{
    public class ActivityDoctorLabPanel : BasePanel
    {
        private ActivityDoctorLabMainGroup _mainGroup;
        private ActivityDoctorLabTaskGroup _taskGroup;
        private ActivityDoctorLabUnlockGroup _unlockGroup;
        private ActivityInfo _activityInfo;
        private object _activityData;
        private object _activityTaskList;

        public void Awake()
        {
        }

        public void OnEnable()
        {
        }

        public void OnDisable()
        {
        }

        public override void Init(object obj = null, bool isResume = false)
        {
        }

        public override void OnClose(GameObject go = null)
        {
            base.OnClose(go);
        }

        public void OpenMainGroup()
        {
            if (_mainGroup == null)
            {
                _mainGroup = Part<ActivityDoctorLabMainGroup>("MainGroup");
            }
            _mainGroup.gameObject.SetActive(true);
            if (_taskGroup != null)
            {
                _taskGroup.gameObject.SetActive(false);
            }
            _mainGroup.Init(_activityInfo, _activityData as ActivityDoctorLabData, _activityTaskList as List<ActivityInfo>);
        }

        public void OpenUnlockGroup()
        {
            if (_unlockGroup == null)
            {
                _unlockGroup = Part<ActivityDoctorLabUnlockGroup>("UnlockGroup");
                _unlockGroup.OnGoBackAction = BackFormUnlockGroup;
            }
            _unlockGroup.gameObject.SetActive(true);
            _unlockGroup.Init(_activityData as ActivityDoctorLabData);
        }

        public void BackFormUnlockGroup()
        {
            _unlockGroup.gameObject.SetActive(false);
            if (_mainGroup != null)
            {
                _mainGroup.gameObject.SetActive(true);
            }
        }

        public void OpenTaskGroup()
        {
            if (_taskGroup == null)
            {
                _taskGroup = Part<ActivityDoctorLabTaskGroup>("TaskGroup");
            }
            _taskGroup.gameObject.SetActive(true);
            _taskGroup.Init(_activityTaskList as List<ActivityInfo>, _activityData as ActivityDoctorLabData);
        }

        // The named child's group, as the prefab holds it.
        private T Part<T>(string name) where T : Component
        {
            GameObject go = transform.Find(name).gameObject;
            T part = go.GetComponent<T>();
            return part != null ? part : go.AddComponent<T>();
        }
    }
}
