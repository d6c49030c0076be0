/*
 * Confirmation panel for joining a tour activity by paying its cost. Init expects an object array
 * holding the ActivityInfo and its ActivityTourDefinition, then shows the definition's icon, cost,
 * name and formatted time. The OK button checks that the activity is shown and still in its buy
 * window before requesting a join with the Buy argument. The panel hides itself when a join event
 * for this activity arrives. The look button opens the award panel with the definition's award
 * list.
 */
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.UI;

namespace Dalnoro.Module
{
	public class ActivityTourBuyPanel : IGameHotFixPanelInterface
	{
		private UILabel _priceLabel;
		private ItemIconLoad _costIcon;
		private UILabel _nameLabel;
		private GameObject _lookButton;
		private UILabel _timeLabel;

		private IconLoad _icon;
		private GameObject _okButton;
		private ActivityInfo _info;
		private ActivityTourDefinition _def;

		public override void Awake()
		{
			_priceLabel = transform.Find("PriceLabel").GetComponent<UILabel>();
			_costIcon = _priceLabel.transform.Find("Icon").AddComponent<ItemIconLoad>();
			_nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
			_lookButton = transform.Find("LookButton").gameObject;
			_timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
			_icon = transform.Find("Icon").AddComponent<IconLoad>();
			_okButton = transform.Find("OkButton").gameObject;
		}

		public override void Init(object obj = null, bool isResume = false)
		{
			_info = null;

			if (obj is object[])
			{
				object[] objs = obj as object[];

				// Any argument other than a two-element array leaves _info null, and nothing is
				// redrawn.
				if (objs.Length == 2)
				{
					_info = objs[0] as ActivityInfo;
					_def = objs[1] as ActivityTourDefinition;
				}
			}

			if (_info != null)
			{
				RefreshUI();
			}
		}

		private void RefreshUI()
		{
			_icon.Init("Icon/Activity", _def.icon);
			_costIcon.Init(_def.costItemId);
			_priceLabel.text = TextUtil.ShowCostNum(_def.costItemNum);
			_nameLabel.text = _def.name;
			_timeLabel.text = string.Format(LangDefined.GetText("游月时间:{0}"), ActivityTourItem.Format(_def.time));
		}

		public override void OnClose(GameObject button = null)
		{
		}

		public override void OnDestory()
		{
		}

		public override void OnDisable()
		{
			UIEventListener.Get(_lookButton).onClick -= OnLookClick;
			UIEventListener.Get(_okButton).onClick -= OnOkClick;
			ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
		}


		public override void OnEnable()
		{
			UIEventListener.Get(_lookButton).onClick += OnLookClick;
			UIEventListener.Get(_okButton).onClick += OnOkClick;
			ActivityManager.OnJoinActivityEvent += OnJoinActivityEvent;
		}

		private void OnJoinActivityEvent(uint id, uint arg2, string arg3, int? arg4)
		{
			// Closing happens on the join event rather than on the click, so the panel stays open
			// until the join is reported.
			if (id == _info.id)
			{
				UIManager.HideModule(HotfixUIModuleName.ActivityTourBuyPanel);
			}
		}

		private void OnOkClick(GameObject go)
		{
			// An activity no longer shown and a closed buy window give the same ended tip. A join
			// is requested only when both checks pass.
			if (ActivityManager.IsShowActivity(_info) == ActivityShowState.Show)
			{
				if (HotfixActivityManager.activityTourHandler.IsBuyTime(_info, _def) == false)
				{
					UIManager.ShowFloatTips(LangDefined.GetText("活动参与时间已结束"));
					return;
				}

				ActivityManager.ReqJoinActivity(_def.id, _def.subId, ActivityTourHandler.Buy);
			}
			else
			{
				UIManager.ShowFloatTips(LangDefined.GetText("活动参与时间已结束"));
			}
		}

		private void OnLookClick(GameObject go)
		{
			UIManager.ShowModule(HotfixUIModuleName.ActivityAwardPanel, _def.getAwards.list);
		}

		public override void Start()
		{
		}
	}
}
