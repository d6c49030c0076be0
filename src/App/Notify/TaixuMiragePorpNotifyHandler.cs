/*
 * Reports 1 when some building whose level definition has type 5 has built up at least its item
 * cap since lastTime. Otherwise it schedules a Tick timeout for the soonest moment a building
 * would reach its cap. Manager events and that timeout all rerun Refresh through TimeoutInvoke,
 * which raises a notify only when the flag flips.
 */
using System;
using System.Collections.Generic;
using Qingame.Utils;
using Dalnoro.App.TaixuMirage;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;

namespace Dalnoro.App.Notify
{
	public class TaixuMiragePorpNotifyHandler : BaseNotifyHandle
	{
		public override void Reset()
		{
			base.Reset();
			_isGetMax = false;
		}

		public TaixuMiragePorpNotifyHandler(Int32 type)
			: base(type)
		{ }

		public override void Init()
		{
			TaixuMirageManager.OnBuildAwardGet -= OnBuildAwardGet;
			TaixuMirageManager.OnBuildAwardGet += OnBuildAwardGet;

			TaixuMirageManager.OnInfoInitBack -= OnInfoInitBack;
			TaixuMirageManager.OnInfoInitBack += OnInfoInitBack;

			TaixuMirageManager.OnBuildLevelUp -= OnBuildLevelUp;
			TaixuMirageManager.OnBuildLevelUp += OnBuildLevelUp;

			Tick.RemoveTimeoutInvoke(TimeoutInvoke);
			Refresh();
		}

		void Refresh()
		{
			_isGetMax = false;
			Tick.RemoveTimeoutInvoke(TimeoutInvoke);
			List<TaixuMirageBuildInfo> infoList = TaixuMirageManager.infoList;
			Int64 minSecond = Int64.MaxValue;
			for (Int32 i = 0; i < infoList.Count; i++)
			{
				TaixuMirageBuildInfo buildInfo = infoList[i];
				TaixuMirageBuildLvDefinition lvInfo = buildInfo.levelDef;
				if (lvInfo == null || lvInfo.type != 5)
					continue;

				// From the code: param3 is seconds per cycle, param2 items per cycle and param4
				// the cap.
				Int32 circleSecond = lvInfo.param3.ToInt32();
				TimeSpan span = TimeManager.GetServerLocalDateTime().Subtract(buildInfo.lastTime);

				Int32 totalSecond = (Int32)span.TotalSeconds;

				Int32 circleCount = totalSecond / circleSecond;
				Int32 circleItemCount = lvInfo.param2.ToInt32();
				Int64 maxItemCount = lvInfo.param4.ToInt32();
				Int64 existItemCount = circleCount * circleItemCount;
				if (existItemCount >= maxItemCount)
				{
					// Returns at the first full building without scheduling any timer.
					_isGetMax = true;
					return;
				}

				// Cycle 600 s, 2 items per cycle, cap 10, 1500 s elapsed: 2 cycles give 4 items,
				// so (10-4)/2*600 - 1500%600 = 1800 - 300 = 1500 s until full.
				Int64 nextGetCountSecond =
					(maxItemCount - existItemCount) / circleItemCount * circleSecond - totalSecond % circleSecond;

				if (minSecond > nextGetCountSecond)
					minSecond = nextGetCountSecond;
			}

			// Timers are armed only for waits under a day, and a wait under 10 s is raised to 10.
			if (minSecond < 86400)
			{
				//保留10秒时间
				if (minSecond < 10)
					minSecond = 10;

				Tick.AddTimeoutInvoke(TimeoutInvoke, minSecond);
			}
		}

		void TimeoutInvoke()
		{
			// The flag is saved before Refresh so a notify is sent only on a change.
			Boolean isGetMax = _isGetMax;
			Tick.RemoveTimeoutInvoke(TimeoutInvoke);
			Refresh();
			if (isGetMax != _isGetMax)
				DispatchNotify();
		}

		void OnBuildLevelUp(UInt32 obj)
		{
			TimeoutInvoke();
		}

		void OnInfoInitBack()
		{
			TimeoutInvoke();
		}

		void OnBuildAwardGet()
		{
			TimeoutInvoke();
		}

		public override void Destroy()
		{
			TaixuMirageManager.OnBuildAwardGet -= OnBuildAwardGet;
			TaixuMirageManager.OnInfoInitBack -= OnInfoInitBack;
			TaixuMirageManager.OnBuildLevelUp -= OnBuildLevelUp;

			Tick.RemoveTimeoutInvoke(TimeoutInvoke);
		}

		public override Int32 GetCount()
		{
			return _isGetMax ? 1 : 0;
		}

		private Boolean _isGetMax;
	}
}
