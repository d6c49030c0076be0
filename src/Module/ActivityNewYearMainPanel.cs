 /*
  * Specializes the Valentine's Day tab group and panel for the New Year activity hub. The tab
  * group lists the current cycle's related activities that are open, and raises tab clicks under
  * ActivityNewYearClick, the same name PreSetData gives the panel. The panel's Init takes an int
  * or numeric string id, or an ActivityInfo, and forwards it to the tab group.
  */
 using System.Collections.Generic;using System;using UnityEngine;
 using System.Linq;using Qingame;using Qingame.Utils;using JetBrains.Annotations;using Dalnoro.Utils;
 using Dalnoro.App.Activity;using Dalnoro.Enums;using Dalnoro.Defined;using Dalnoro.App.Utils;using Dalnoro.App.Pet;
 using Dalnoro.App.UI;using Dalnoro.Mount;using Dalnoro.App.User;using UnityEngine.Rendering;
 using Dalnoro.App.Chat;using Dalnoro.App.Arena;using hot;
 using Dalnoro.App;
 using Dalnoro.App.Cache;using Dalnoro.App.Property;

 using Dalnoro.Hotfix;

 namespace Dalnoro.Module
 {
	 internal class ActivityNewYearMainTabGroup : ActivityValentineDayTabGroup{
 
 		public override List<ActivityInfo> GetActivityList() { 

 
			List<ActivityInfo> openActivities = new List<ActivityInfo>();
 
 
			// Returns an empty list when the cycle or its relationIds are missing; ids with no
			// activity or a non-open one are skipped, and relationIds order is kept.
			if (this._currentCycleInfo != null && this._currentCycleInfo.definition != null && this._currentCycleInfo.definition.relationIds != null && this._currentCycleInfo.definition.relationIds.Length > 0) { 
				uint[] Ids = this._currentCycleInfo.definition.relationIds;

				foreach(var Id in Ids)
				{
					ActivityInfo activityInfo = ActivityManager.GetActivityInfo(Id);
					if (activityInfo != null && ActivityManager.GetActivityOpenState(activityInfo) == ActivityOpenState.Open)
					{
						openActivities.Add(activityInfo);
					}
				}
 			} 

 			return openActivities;
 		} 
 		
		public override void DispatchEvent(ActivityTabItem item)
		{
			HotfixEventUtil.DispatchEvent("ActivityNewYearClick", item);
		}
	} 
 
	 public class ActivityNewYearMainPanel:ActivityValentineDayPanel { 

		protected override void PreSetData()
		{
			this._isShowItem = false;
			this._eventName = "ActivityNewYearClick";
			this._hotfixName = typeof(ActivityNewYearMainTabGroup).Name;
			this._bgId = DynamicBgFixedId.BaseActivity;
			this._moduleName = HotfixUIModuleName.ActivityNewYearMainPanel;
		}
 
 		public override void Init(object obj = null, bool isResume = false) { 

			this._loader.Init("Dynamic/Bg", this._bgId, true, null);
 
			int selectId;
 
 
			if (obj is int) { 

				selectId = (int)obj;
 
				(this._item.panel as ActivityNewYearMainTabGroup).Init(selectId);
 
				return;
 
			} 

 
 
			if (obj is string) { 

				// Convert.ToInt32 throws on a string that is not a number.
				selectId = Convert.ToInt32(obj);
 
				(this._item.panel as ActivityNewYearMainTabGroup).Init(selectId);
 
				return;
 
			} 

			// Any other value, null included, arrives at the tab group as null or as an
			// ActivityInfo through the as cast.
			ActivityInfo info = obj as ActivityInfo;
 
			(this._item.panel as ActivityNewYearMainTabGroup).Init(info);
 
		}
 
		protected override void SelectItemChange(ActivityInfo info)
		{
			base.SelectItemChange(info);
			// A selected activity without title items gets a fixed bar of ids 1 and 2.
			if (info.definition.titleItemId != null && info.definition.titleItemId.Length != 0)
			{
				base.AddBar(info.definition.titleItemId);
			}
			else
			{
				base.AddBar(new uint[]
				{
				1U,
				2U
				});
			}
		}
	} 
 
}
