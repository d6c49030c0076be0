/*
 * Reports 1 while the extended top arena window is open, the current step is not EnroolNumRank and
 * IsEnterCurStep is false. It re-notifies on the zero-time reset and on each OnTime tick, and
 * Reset and Destroy both unsubscribe.
 */
using System;
using Dalnoro.App.Arena;
using Dalnoro.Enums;
using Dalnoro.App.TimeDate;

namespace Dalnoro.App.Notify
{
	internal class TopArenaMainEnterNotifyHandler : BaseNotifyHandle
	{
		public TopArenaMainEnterNotifyHandler(Int32 type)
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
				// The EnroolNumRank step never counts, whatever IsEnterCurStep returns.
				if (curStep != (Int32)TopArenaFightStateDef.EnroolNumRank && !HotfixArenaManager.topArenaHandler.IsEnterCurStep())
				{
					result = 1;
				}
			}
			return result;
		}
	}
}
