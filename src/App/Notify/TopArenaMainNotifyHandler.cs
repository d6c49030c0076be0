/*
 * Reports 1 while the extended top arena window is open, the step is not EnroolNumRank and the
 * current step has not been entered. Listeners recount after each zero-time reset and each OnTime
 * tick, and both subscriptions are dropped by Reset and Destroy.
 */
using System;
using Dalnoro.App.Arena;
using Dalnoro.Enums;
using Dalnoro.App.TimeDate;

namespace Dalnoro.App.Notify
{
	internal class TopArenaMainNotifyHandler : BaseNotifyHandle
	{
		public TopArenaMainNotifyHandler(Int32 type)
			: base(type)
		{ }

		public override void Destroy()
		{
			base.Destroy();
			TimeManager.RemoveTimeResetListener(TimeReset);
			HotfixArenaManager.topArenaHandler.OnTime -= OnTime;
		}

		public override void Reset()
		{
			base.Reset();
			TimeManager.RemoveTimeResetListener(TimeReset);
			HotfixArenaManager.topArenaHandler.OnTime -= OnTime;
		}

		public override void Init()
		{
			TimeManager.AddTimeResetListener(TimeReset);
			HotfixArenaManager.topArenaHandler.OnTime += OnTime;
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

		public override Int32 GetCount()
		{
			Int32 result = 0;
			if (HotfixArenaManager.topArenaHandler.IsOpenExtend(false))
			{
				Int32 curStep = HotfixArenaManager.topArenaHandler.GetCurStep();
				// During EnroolNumRank the count is 0 even if IsEnterCurStep is false.
				if (curStep != (Int32)TopArenaFightStateDef.EnroolNumRank && !HotfixArenaManager.topArenaHandler.IsEnterCurStep())
				{
					result = 1;
				}
			}
			return result;
		}
	}
}
