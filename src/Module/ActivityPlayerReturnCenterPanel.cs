/*
 * Runs the player-return center screen. It configures the inherited activity panel with this
 * module's names and passes the opening argument to the ActivityPlayerReturnCenterMainGroup tab
 * group. It shows a no-activity label when that group lists nothing and keeps a countdown to the
 * end of the return period. The countdown is refreshed once per second through Tick between
 * OnEnable and OnDisable, and the currency bar follows the item of the first Regression child
 * definition.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Qingame.Utils;
using Dalnoro.App.TimeDate;
using Dalnoro.Hotfix;
using Dalnoro.App.Property;
using static Dalnoro.App.Activity.ActivityPlayerReturnHandler;

namespace Dalnoro.Module
{
	public class ActivityPlayerReturnCenterPanel : ActivityValentineDayPanel
	{
		public UILabel emptyLabel;

		public UILabel timeLabel;

		public override void Awake()
		{
			base.Awake();
			this.emptyLabel = this.transform.Find("ActivityCenter/NoActivity/Label").GetComponent<UILabel>();
			this.timeLabel = this.transform.Find("TimeLabel").GetComponent<UILabel>();

		}

		protected override void AddBar(params uint[] ids)
		{
			base.AddBar(ids);
		}

		protected override void PreSetData()
		{
			this._isShowItem = false;
			// The event name matches the one ActivityPlayerReturnCenterMainGroup dispatches, and
			// _hotfixName is that group's class name.
			this._eventName = "ActivitySpringFestivalClick";
			this._hotfixName = "ActivityPlayerReturnCenterMainGroup";

			this._bgId = DynamicBgFixedId.BaseActivity;
			this._moduleName = "ActivityPlayerReturnCenterPanel";
		}

		public override void Init(object obj = null, bool isResume = false)
		{
			this._loader.Init("Dynamic/Bg", this._bgId);

			bool isEmpty;
			// The argument may be an int id, a numeric string or an ActivityInfo; any other value
			// reaches the group's Init as null.
			if (obj is int resId)
			{
				(this._item.panel as ActivityPlayerReturnCenterMainGroup).Init(resId);
			}
			else if (obj is string resIdStr)
			{
				// Convert.ToInt32 throws FormatException for text that is not a whole number.
				int resIdInt = Convert.ToInt32(resIdStr);
				(this._item.panel as ActivityPlayerReturnCenterMainGroup).Init(resIdInt);
			}
			else
			{
				ActivityInfo info = obj as ActivityInfo;
				(this._item.panel as ActivityPlayerReturnCenterMainGroup).Init(info);
			}
			// The empty label is shown exactly when the group's list has no entries.
			isEmpty = (this._item.panel as ActivityPlayerReturnCenterMainGroup).GetActivityList().Count == 0;
			this.emptyLabel.gameObject.SetActive(isEmpty);
			RefreshTime();
		}


		protected override void SelectItemChange(ActivityInfo info)
		{
			base.SelectItemChange(info);
			List<ActivityInfo> _allArr = ActivityManager.GetActivityListByType(HotfixActivityType.Regression);
			if (ActivityPlayerReturnHandler.Debug_AlwaysShow)
			{
				_allArr = ActivityManager.GetActivityListByType(HotfixActivityType.Regression, false);
			}
			if (_allArr.Count>0)
			{
				// The bar shows the itemId of the first child definition of the first Regression
				// activity, whichever tab was selected.
				ActivityRegressionDefintion d = (_allArr[0].definition.childList[0]) as ActivityRegressionDefintion;
				AddBar((new uint[]
					{
						d.itemId,
					}));
			}
		}

        public void RefreshTime()
        {
            List<ActivityInfo> _allArr = ActivityManager.GetActivityListByType(HotfixActivityType.Regression);
            if (ActivityPlayerReturnHandler.Debug_AlwaysShow)
            {
                _allArr = ActivityManager.GetActivityListByType(HotfixActivityType.Regression, false);
            }
            if (_allArr.Count > 0)
			{
                ActivityPlayerReturnData ret_data = HotfixActivityManager.activityPlayerReturnHandler.GetData(_allArr[0].id);
                // When no return data exists for the activity, the label keeps its previous text.
                if (ret_data != null)
                {
                    // Remaining time is clamped at zero and cast to whole seconds. For example, an
                    // end 90.7 s away formats 90, and an end already passed formats 0.
                    var span = ret_data.endTime - TimeManager.GetServerLocalDateTime();
                    double sec = span.TotalSeconds;
                    if (sec < 0)
                    {
                        sec = 0;
                    }
                    this.timeLabel.text = TimeUtil.Format((uint)sec);
                }
            }
            else
            {
                // Without any Regression activity, the label shows the localized ended text.
                this.timeLabel.text = LangDefined.GetText("已结束");
            }
        }

        public override void OnDisable()
        {
            base.OnDisable();
            // Stops the per-second refresh added in OnEnable, so a hidden panel no longer updates
            // the label.
            Tick.RemoveSecondsInvoke(this.RefreshTime);
        }

        public override void OnEnable()
        {
            base.OnEnable();
            Tick.AddSecondsInvoke(this.RefreshTime);
        }
    }
}
