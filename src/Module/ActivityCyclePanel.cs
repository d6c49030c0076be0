/*
 * Sets up the shared ActivityValentineDayPanel for cycle activities and forwards its Init argument
 * to ActivityCycleMainTabGroup. The argument can be an id as int or string, an ActivityInfo, or an
 * array holding either two ActivityInfo objects or two ids. For a CycleMain activity, the
 * description label and the title image take its name and icon. A tab change runs the base
 * behaviour and then hides the title container.
 */
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    public class ActivityCyclePanel : ActivityValentineDayPanel
    {
        protected override void PreSetData()
        {
            this._isShowItem = false;
            this._eventName = "ActivityCycleClick";
            this._hotfixName = typeof(ActivityCycleMainTabGroup).Name;
            // _bgId is set twice here; the second value, DynamicBgFixedId.BaseActivity, is the one
            // Init loads.
            this._bgId = HotfixDynamicBgFixedId.ActivityMonoMainBg;
            this._moduleName = HotfixUIModuleName.ActivityCyclePanel;
            this._bgId = DynamicBgFixedId.BaseActivity;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            this._loader.Init("Dynamic/Bg", this._bgId, true);
            // A null obj matches none of the branches below, so only the background is loaded.
            if (obj is int)
            {
                int id = (int)obj;
                (this._item.panel as ActivityCycleMainTabGroup).Init(id);
            }
            else if (obj is string)
            {
                int id = System.Convert.ToInt32(obj);
                (this._item.panel as ActivityCycleMainTabGroup).Init(id);
            }
            else if (obj is ActivityInfo)
            {
                ActivityInfo activityInfo = obj as ActivityInfo;
                (this._item.panel as ActivityCycleMainTabGroup).Init(activityInfo);
                //更新除主活动这一项外的其他活动开启后，限时活动标题处变为主活动标题
                if (activityInfo != null && activityInfo.definition != null && activityInfo.definition.type == HotfixActivityType.CycleMain)
                {
                    // Reached only for a CycleMain activity, so a sub-activity passed directly
                    // leaves the current title in place.
                    if (this._desLabel != null)
                    {
                        this._desLabel.text = activityInfo.definition.name;
                    }
                    Transform tex = this.transform.Find("Title/TitleBg/Tex");
                    if (tex != null)
                    {
                        IconLoad icon = tex.GetComponent<IconLoad>();
                        if (icon == null)
                        {
                            icon = tex.AddComponent<IconLoad>();
                        }
                        // A param of 0 clears the title image; any other value is loaded as an
                        // icon id from Icon/Activity.
                        if (activityInfo.definition.param == 0)
                        {
                            icon.Clear();
                        }
                        else
                        {
                            icon.Init("Icon/Activity", (uint)activityInfo.definition.param);
                        }

                    }
                }
            }
            else if (obj is object[])
            {
                object[] arr = obj as object[];
                // Arrays shorter than two are ignored. If both elements are ActivityInfo objects,
                // they are used directly as the parent and the selected activity; otherwise both
                // elements are converted to uint ids and looked up.
                if (arr.Length >= 2)
                {
                    if (arr[0] is ActivityInfo && arr[1] is ActivityInfo)
                    {
                        ActivityInfo preInfo = arr[0] as ActivityInfo;
                        ActivityInfo info = arr[1] as ActivityInfo;
                        (this._item.panel as ActivityCycleMainTabGroup).Init(preInfo, info);
                        //更新除主活动这一项外的其他活动开启后，限时活动标题处变为主活动标题
                        if (preInfo != null && preInfo.definition != null && preInfo.definition.type == HotfixActivityType.CycleMain)
                        {
                            // The title follows the first element, the parent activity, not the
                            // selected one.
                            if (this._desLabel != null)
                            {
                                this._desLabel.text = preInfo.definition.name;
                            }
                            Transform tex = this.transform.Find("Title/TitleBg/Tex");
                            if (tex != null)
                            {
                                IconLoad icon = tex.GetComponent<IconLoad>();
                                if (icon == null)
                                {
                                    icon = tex.AddComponent<IconLoad>();
                                }
                                if (preInfo.definition.param == 0)
                                {
                                    icon.Clear();
                                }
                                else
                                {
                                    icon.Init("Icon/Activity", (uint)preInfo.definition.param);
                                }

                            }
                        }
                    }
                    else
                    {
                        uint priId = System.Convert.ToUInt32(arr[0]);
                        uint firId = System.Convert.ToUInt32(arr[1]);
                        ActivityInfo preInfo = ActivityManager.GetActivityInfo(priId);
                        // In the id form, the parent must resolve with a definition, and the group
                        // is initialised only when the second id also resolves. Only the label is
                        // updated in this path; the title image is left as it was.
                        if (preInfo != null && preInfo.definition != null)
                        {
                            if (preInfo.definition.type == HotfixActivityType.CycleMain && this._desLabel != null)
                            {
                                this._desLabel.text = preInfo.definition.name;
                            }
                            ActivityInfo info = ActivityManager.GetActivityInfo(firId);
                            if (info != null && info.definition != null)
                            {
                                (this._item.panel as ActivityCycleMainTabGroup).Init(preInfo, info);
                            }
                        }
                    }
                }
            }
        }

        protected override void SelectItemChange(ActivityInfo info)
        {
            base.SelectItemChange(info);
            this._titleContainer.SetActive(false);
        }
    }
}
