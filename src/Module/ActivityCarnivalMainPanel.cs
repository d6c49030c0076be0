/*
 * Configures the shared ActivityValentineDayPanel for the carnival. PreSetData names the
 * ActivityCarnivalMainGroup hotfix and its click event, and Init loads the background and forwards
 * an id or activity to that group.
 */
using Dalnoro.App.Activity;

namespace Dalnoro.Module
{
    public class ActivityCarnivalMainPanel : ActivityValentineDayPanel
    {
        protected override void PreSetData()
        {
            this._isShowItem = false;
            this._eventName = "ActivityCarnivalClick";
            this._hotfixName = typeof(ActivityCarnivalMainGroup).Name;
            this._moduleName = typeof(ActivityCarnivalMainPanel).Name;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            this._loader.Init("Dynamic/Bg", this._bgId, true);
            // An int or a numeric string selects the activity by id. Anything else, including
            // null, is passed on as an ActivityInfo, which is null when obj is not one.
            if (obj is int)
            {
                int id = (int)obj;
                (this._item.panel as ActivityCarnivalMainGroup).Init(id);
            }
            else if (obj is string)
            {
                int id = System.Convert.ToInt32(obj);
                (this._item.panel as ActivityCarnivalMainGroup).Init(id);
            }
            else
            {
                ActivityInfo activityInfo = obj as ActivityInfo;
                (this._item.panel as ActivityCarnivalMainGroup).Init(activityInfo);
            }
        }

        /// <summary>
        /// Left empty, so the base panel's reaction to a tab change does not run for this panel.
        /// </summary>
        protected override void SelectItemChange(ActivityInfo info)
        {
        }
    }
}
