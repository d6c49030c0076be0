// Stand-in for the client's ActivityDoctorLabPanel: the lab activity panel; its patched methods have plain bodies.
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
        }

        public void OpenMainGroup()
        {
        }

        public void OpenUnlockGroup()
        {
        }

        public void BackFormUnlockGroup()
        {
        }

        public void OpenTaskGroup()
        {
        }
    }
}
