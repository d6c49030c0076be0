/*
 * Reports 1 while the top arena handler is open and CanGetReward is true. Init subscribes to the
 * zero-time daily reset, the handler's OnTime tick, reward success and personal-data arrival, and
 * each of these only raises a notify so listeners recount.
 */
using System;
using Dalnoro.App.Arena;
using Dalnoro.App.TimeDate;
using Dalnoro.Enums;

namespace Dalnoro.App.Notify
{
	internal class TopArenaDailyPrizeNotifyHandler : BaseNotifyHandle
	{
		public TopArenaDailyPrizeNotifyHandler(Int32 type)
			: base(type)
		{ }

		public override void Destroy()
		{
			base.Destroy();
			TimeManager.RemoveTimeResetListener(TimeReset);
			HotfixArenaManager.topArenaHandler.OnTime -= OnTime;
			HotfixArenaManager.topArenaHandler.OnRewardSuccess -= OnRewardSuccess;
			HotfixArenaManager.topArenaHandler.OnPersonalDataBack -= OnPersonalDataBack;
		}

		/// <summary>
		/// Reset drops the same listeners as Destroy, so Init must run again before updates resume.
		/// </summary>
		public override void Reset()
		{
			base.Reset();
			TimeManager.RemoveTimeResetListener(TimeReset);
			HotfixArenaManager.topArenaHandler.OnTime -= OnTime;
			HotfixArenaManager.topArenaHandler.OnRewardSuccess -= OnRewardSuccess;
			HotfixArenaManager.topArenaHandler.OnPersonalDataBack -= OnPersonalDataBack;
		}

		public override void Init()
		{
			TimeManager.AddTimeResetListener(TimeReset);
			HotfixArenaManager.topArenaHandler.OnTime += OnTime;
			HotfixArenaManager.topArenaHandler.OnRewardSuccess += OnRewardSuccess;
			HotfixArenaManager.topArenaHandler.OnPersonalDataBack += OnPersonalDataBack;
		}

		private void OnRewardSuccess()
		{
			DispatchNotify();
		}

		private void OnPersonalDataBack()
		{
			DispatchNotify();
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
			if(HotfixArenaManager.topArenaHandler.IsOpen(false) && HotfixArenaManager.topArenaHandler.CanGetReward())
			{
				return 1;
			}
			return 0;
		}
	}
}
