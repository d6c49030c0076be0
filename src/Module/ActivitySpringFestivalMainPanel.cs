/*
 * Reuses the Valentine's Day container for the Spring Festival page. PreSetData runs at the start
 * of the base Awake and sets the event name, the tab group name, the background id and the module
 * name, with no resource bar. Init loads the background and then forwards an activity id, a
 * numeric string or an ActivityInfo to the Spring Festival tab group.
 */
using Qingame.Utils;
using UnityEngine;
using System;
using Dalnoro.App.Activity;

namespace Dalnoro.Module
{
    public class ActivitySpringFestivalMainPanel : ActivityValentineDayPanel
    {
        protected override void PreSetData()
        {
            // False makes the base Awake skip AddBar, so no resource toolbar is shown.
            _isShowItem = false;
            _eventName = "ActivitySpringFestivalClick";
            // The base Awake uses this name to attach the tab group, so it must name
            // ActivitySpringFestivalMainGroup for the casts in Init to succeed.
            _hotfixName = "ActivitySpringFestivalMainGroup";
            _bgId = Dalnoro.Enums.DynamicBgFixedId.BaseActivity;
            _moduleName = "ActivitySpringFestivalMainPanel";
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // The background is requested on every Init, before any tab is chosen.
            _loader.Init("Dynamic/Bg", _bgId);

            if (obj is int)
            {
                 // An int goes to the group's Init(int), which first looks for an activity with
                 // that id and otherwise uses it as a tab index.
                 int hdId = (int)obj;
                (_item.panel as ActivitySpringFestivalMainGroup).Init(hdId);
                return;
            }
            else if (obj is string)
            {
                // A string is parsed as an int, so "3" acts like 3 and a non-numeric string makes
                // Convert.ToInt32 throw FormatException.
                int hdId = Convert.ToInt32((string)obj);
                (_item.panel as ActivitySpringFestivalMainGroup).Init(hdId);
                return;
            }
            // Any other object becomes null through "as", and the group then selects its first
            // tab.
            Dalnoro.App.Activity.ActivityInfo inf = obj as Dalnoro.App.Activity.ActivityInfo;
            (_item.panel as ActivitySpringFestivalMainGroup).Init(inf);
        }

        /// <summary>
        /// Left empty so that selecting a tab triggers no extra work here.
        /// </summary>
        protected override void SelectItemChange(ActivityInfo info)
        {
        }
    }
}
