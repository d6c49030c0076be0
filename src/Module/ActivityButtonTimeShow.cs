/*
 * Keeps the label on this object showing an activity's time text. Init stores the activity and, if
 * it is not null, writes the text once and registers RefreshTime with Tick's seconds callback.
 * OnDisable and OnDestory unregister it, and OnEnable does not re-register, so updates resume only
 * on the next Init.
 */
using Qingame.Utils;
using Dalnoro.App.Activity;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
	public class ActivityButtonTimeShow : IGameHotFixItemInterface
	{
		private UILabel _leftLabel;
		private ActivityInfo _activityInfo;

		public override void Awake()
		{
			_leftLabel = transform.GetComponent<UILabel>();
		}

		public void Init(ActivityInfo info)
		{
			_activityInfo = info;

			if (_activityInfo != null)
			{
				RefreshUI();
			}
		}

		private void RefreshUI()
		{
			RefreshTime();
			// Removing before adding keeps repeated Init calls from registering RefreshTime twice.
			Tick.RemoveSecondsInvoke(RefreshTime);
			Tick.AddSecondsInvoke(RefreshTime);
		}

		private void RefreshTime()
		{
			string timeDes;

			ActivityManager.GetActivityTimeDes(out timeDes, _activityInfo);
			_leftLabel.text = timeDes;
		}

		public override void OnDestory()
		{
			Tick.RemoveSecondsInvoke(RefreshTime);
		}

		public override void OnDisable()
		{
			Tick.RemoveSecondsInvoke(RefreshTime);
		}

		public override void OnEnable()
		{
		}

		public override void Start()
		{
		}
	}
}
