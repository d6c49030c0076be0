/*
 * Reports 1 while the top arena handler is open, its current step is Prepare and
 * personalInfo.FreeTimes is above 0. It re-notifies on the zero-time reset, each OnTime tick,
 * personal-data arrival and free-time refreshes; Reset and Destroy both drop all four
 * subscriptions.
 */
using System;
using Dalnoro.App.Arena;
using Dalnoro.App.TimeDate;
using Dalnoro.Enums;

namespace Dalnoro.App.Notify
{
	internal class TopArenaFreeChallageNotifyHandler : BaseNotifyHandle
	{
		public TopArenaFreeChallageNotifyHandler(Int32 type)
			: base(type)
		{ }

		public override void Destroy()
		{
			base.Destroy();
			TimeManager.RemoveTimeResetListener(TimeReset);
			HotfixArenaManager.topArenaHandler.OnTime -= OnTime;
			HotfixArenaManager.topArenaHandler.OnPersonalDataBack -= OnReqPersonInfo;
			HotfixArenaManager.topArenaHandler.OnRefreshFreeTimes -= OnRefreshFreeTime;
		}

		public override void Reset()
		{
			base.Reset();
			TimeManager.RemoveTimeResetListener(TimeReset);
			HotfixArenaManager.topArenaHandler.OnTime -= OnTime;
			HotfixArenaManager.topArenaHandler.OnPersonalDataBack -= OnReqPersonInfo;
			HotfixArenaManager.topArenaHandler.OnRefreshFreeTimes -= OnRefreshFreeTime;
		}

		public override void Init()
		{
			TimeManager.AddTimeResetListener(TimeReset);
			HotfixArenaManager.topArenaHandler.OnTime += OnTime;
			HotfixArenaManager.topArenaHandler.OnPersonalDataBack += OnReqPersonInfo;
			HotfixArenaManager.topArenaHandler.OnRefreshFreeTimes += OnRefreshFreeTime;
		}

		private void TimeReset(TimeResetType type)
		{
			if(type == TimeResetType.Zero)
				DispatchNotify();
		}
		private void OnTime(Int32 time)
		{
			DispatchNotify();
		}

		public void OnReqPersonInfo()
		{
			DispatchNotify();
		}
		public void OnRefreshFreeTime()
		{
			DispatchNotify();
		}

		public override Int32 GetCount()
		{
			Int32 result = 0;
			if(HotfixArenaManager.topArenaHandler.IsOpen(false))
			{
				// Both conditions must hold, so FreeTimes of 2 during any step other than Prepare
				// still yields 0.
				if(HotfixArenaManager.topArenaHandler.GetCurStep() == (Int32)TopArenaFightStateDef.Prepare &&
				   HotfixArenaManager.topArenaHandler.personalInfo.FreeTimes > 0)
				{
					result = 1;
				}
			}
			return result;
		}
	}
}
