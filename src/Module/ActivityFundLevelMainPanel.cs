/*
 * Sets up the shared ActivityValentineDayPanel for level fund activities. PreSetData picks the
 * ActivityLevelFundMainTabGroup hotfix, its click event and the base activity background. Init
 * forwards an id or an ActivityInfo to that group.
 */
using Dalnoro.App.Activity;
using Dalnoro.App.Utils;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    public class ActivityFundLevelMainPanel : ActivityValentineDayPanel
    {
        protected override void PreSetData()
        {
            this._isShowItem = false;
            this._eventName = "ActivityFundLevelClick";
            this._hotfixName = typeof(ActivityLevelFundMainTabGroup).Name;
            this._bgId = Enums.DynamicBgFixedId.BaseActivity;
            this._moduleName = Enums.HotfixUIModuleName.ActivityFundLevelMainPanel;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            this._loader.Init("Dynamic/Bg", this._bgId, true);
            // An int or a numeric string goes by id. Anything else is cast to ActivityInfo, which
            // is null when obj is not one.
            if (obj is int)
            {
                int id = (int)obj;
                (this._item.panel as ActivityLevelFundMainTabGroup).Init(id);
            }
            else if (obj is string)
            {
                int id = System.Convert.ToInt32(obj);
                (this._item.panel as ActivityLevelFundMainTabGroup).Init(id);
            }
            else
            {
                ActivityInfo activityInfo = obj as ActivityInfo;
                (this._item.panel as ActivityLevelFundMainTabGroup).Init(activityInfo);
            }
        }

        /// <summary>
        /// After the base handling, the top bar shows the tab's titleItemId list, or ids 1 and 2
        /// when that list is null or empty. info and its definition must not be null.
        /// </summary>
        protected override void SelectItemChange(ActivityInfo info)
        {
            base.SelectItemChange(info);
            if (info.definition.titleItemId != null && info.definition.titleItemId.Length > 0)
            {
                AddBar(info.definition.titleItemId);
            }
            else
            {
                AddBar(new uint[] { 1, 2 });
            }
        }
    }
}
