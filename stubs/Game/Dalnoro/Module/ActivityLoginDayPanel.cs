// Stand-in for the client's ActivityLoginDayPanel: a UI panel; its parts are filled on Awake; Init lists the activity's login
// days (its ActivityLoginDayDefinition children), one cell each; opened as a module, it is given its activity.
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using Dalnoro.App.UI;
using Dalnoro.Mount;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityLoginDayPanel : BasePanel
    {
        private ActivityLoginDayScrollView _scrollView;
        private PrefabMount _prefabMount;

        public void Awake()
        {
            ViewParts.Fill(this);
        }

        public void Init(ActivityInfo info)
        {
            List<ActivityLoginDayInfo> list = new List<ActivityLoginDayInfo>();
            foreach (BaseChildActivityDefinition child in info.definition.childList)
            {
                ActivityLoginDayDefinition def = child as ActivityLoginDayDefinition;
                if (def != null)
                {
                    ActivityLoginDayInfo day = new ActivityLoginDayInfo();
                    day.activityDef = def;
                    day.activityInfo = info;
                    list.Add(day);
                }
            }
            _scrollView.Init(list);
        }

        // Opened as a module with its activity.
        public override void Init(object obj = null, bool isResume = false)
        {
            Init(obj as ActivityInfo);
        }
    }
}
