/*
 * Lays out one HotfixActivityUsualPanel per ActivityHeroModelData in a grid and shows a time label
 * for the activity that ends soonest. Init reuses panels from earlier calls, hides extras, sets
 * the content pivot by whether the entries exceed what fits in view, and registers SecondsInvoke
 * with Tick. OnDisable and OnDestory unregister it. When the tracked activity is no longer open,
 * SecondsInvoke switches to another open activity through GetTimeInfo, or sets _flag to keep
 * showing the old one. Empty input hides the module.
 */
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Qingame.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{

	public class ActivityHeroModelMainPanel : IGameHotFixPanelInterface
	{
		private GameObject ActivityHeroModelPanel;
		private PrefabMount _mount;
		private List<HotfixActivityUsualPanel> _panels = new List<HotfixActivityUsualPanel>();
		private int _showCount = 0;
		private UIScrollView _sv;
		private UIGrid _grid;
		private UILabel _timeLabel;
		private List<ActivityHeroModelData> _list = new List<ActivityHeroModelData>();
		private ActivityInfo _activityInfo;
		/// <summary>
		/// Once true, SecondsInvoke stops looking for another activity and only refreshes the text.
		/// Init resets it.
		/// </summary>
		private bool _flag = false;
		public override void Awake()
		{
			_mount = this.transform.GetComponent<PrefabMount>();
			ActivityHeroModelPanel = _mount.GetGameObject("ActivityHeroModelPanel");
			_sv = this.transform.Find("ScrollView").GetComponent<UIScrollView>();
			_grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
			// Cells that fit across the view, truncated. Example: a view 700 wide with 200-wide
			// cells gives 3.
			_showCount = (int)(_sv.GetComponent<UIPanel>().GetViewSize().x / _grid.cellWidth);
			_timeLabel = this.transform.Find("TimeLabel").GetComponent<UILabel>();
		}
		public override void Init(object obj = null, bool isResume = false)
		{
			_flag = false;
			_list.Clear();
			_activityInfo = null;
			if (obj is List<ActivityHeroModelData>)
			{
				List<ActivityHeroModelData> list = obj as List<ActivityHeroModelData>;
				_list.AddRange(list);
			}
			if (_list.Count > 0)
			{
				for (int i = 0; i < _list.Count; i++)
				{
					ActivityHeroModelData data = _list[i];
					HotfixActivityUsualPanel panel = null;
					if (i >= _panels.Count)
					{
						panel = NGUITools.AddChild(_grid.gameObject, ActivityHeroModelPanel).GetComponent<HotfixActivityUsualPanel>();
						_panels.Add(panel);
					}
					else
					{
						panel = _panels[i];
						panel.gameObject.SetActive(true);
					}
					panel.Init(data.activityInfo);
					// Chooses the earliest endTime. DateTime.MinValue counts as no end time, so it
					// is replaced by any entry that has one and never replaces one. Example:
					// MinValue, day 5, day 3 gives day 3.
					if (_activityInfo == null)
					{
						_activityInfo = data.activityInfo;
					}
					else if (data.activityInfo.endTime != DateTime.MinValue)
					{
						if ((_activityInfo.endTime > data.activityInfo.endTime || _activityInfo.endTime == DateTime.MinValue))
						{
							_activityInfo = data.activityInfo;
						}
					}
				}
				for (int i = _list.Count; i < _panels.Count; i++)
				{
					_panels[i].gameObject.SetActive(false);
				}
				// Right pivot when the entries do not fit in view, top pivot otherwise.
				if (_list.Count > _showCount)
				{
					_sv.contentPivot = UIWidget.Pivot.Right;
				}
				else
				{
					_sv.contentPivot = UIWidget.Pivot.Top;
				}
				_grid.Reposition();
				_sv.ResetPosition();
				if (_activityInfo != null)
				{
					_timeLabel.gameObject.SetActive(true);
					// Called once immediately so the label is filled before the first tick.
					// Removing before adding keeps repeated Init calls from registering twice.
					SecondsInvoke();
					Tick.RemoveSecondsInvoke(SecondsInvoke);
					Tick.AddSecondsInvoke(SecondsInvoke);
				}
			}
			else 
			{
				UIManager.HideModule("ActivityHeroModelMainPanel", true);
			}
		}
		public override void OnClose(GameObject button = null) { }
		public override void OnDestory()
		{
			Tick.RemoveSecondsInvoke(SecondsInvoke);
		}
		public override void OnDisable()
		{
			Tick.RemoveSecondsInvoke(SecondsInvoke);
		}

		private void SecondsInvoke()
		{
			if (_activityInfo != null)
			{
				if(_flag || ActivityManager.GetActivityOpenState(_activityInfo) == ActivityOpenState.Activity)
                {
					ActivityManager.GetActivityTimeDes(out string timeDes, _activityInfo);
					_timeLabel.text = timeDes;
				}
				else
				{
					ActivityInfo info = GetTimeInfo();
					// When no other open activity exists, or the earliest one is still the tracked
					// one, _flag freezes the choice.
					if (info != null && info.id != _activityInfo.id)
					{
						_activityInfo = info;
						ActivityManager.GetActivityTimeDes(out string timeDes, _activityInfo);
						_timeLabel.text = timeDes;
					}
					else
					{
						_flag = true;
					}
				}	
			}
		}

		/// <summary>
		/// Applies the same earliest-end rule as Init, but only to activities in the open state.
		/// Returns null when none is open.
		/// </summary>
		private ActivityInfo GetTimeInfo()
        {
			ActivityInfo activityInfo = null;
			for (int i = 0; i < _list.Count; i++)
			{
				ActivityHeroModelData data = _list[i];
				if (ActivityManager.GetActivityOpenState(data.activityInfo) == ActivityOpenState.Activity)
				{
					if (activityInfo == null)
					{
						activityInfo = data.activityInfo;
					}
					else if (data.activityInfo.endTime != DateTime.MinValue)
					{
						if ((activityInfo.endTime > data.activityInfo.endTime || activityInfo.endTime == DateTime.MinValue))
						{
							activityInfo = data.activityInfo;
						}
					}
				}
			}
			return activityInfo;
		}

		public override void OnEnable()
		{
		}

		public override void Start() { }
	}
}
