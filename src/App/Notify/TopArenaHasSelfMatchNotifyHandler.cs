/*
 * Multi-id notify handler keyed by the player's championship FightGroup. The zero-time reset,
 * OnTime ticks and champion info arrival each notify only the group the player is in, and only
 * when HasSelfInChampion finds one. GetCountById reports 1 when that match's state is 1 and its
 * click flag for the current season is not yet set.
 */
using System;
using Dalnoro.App.Arena;
using Dalnoro.Enums;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Util;
using System.Collections.Generic;

namespace Dalnoro.App.Notify
{
	internal class TopArenaHasSelfMatchNotifyHandler : MultiNotifyHandle
	{
		public TopArenaHasSelfMatchNotifyHandler(Int32 type)
			: base(type)
		{ }

		public override void Destroy()
		{
			base.Destroy();
			TimeManager.RemoveTimeResetListener(TimeReset);
			HotfixArenaManager.topArenaHandler.OnTime -= OnTime;
			HotfixArenaManager.topArenaHandler.OnChampInfoBack -= OnChampInfoBack;
		}

		/// <summary>
		/// Reset drops the same subscriptions as Destroy, so Init must run again before updates
		/// resume.
		/// </summary>
		public override void Reset()
		{
			base.Reset();
			TimeManager.RemoveTimeResetListener(TimeReset);
			HotfixArenaManager.topArenaHandler.OnTime -= OnTime;
			HotfixArenaManager.topArenaHandler.OnChampInfoBack -= OnChampInfoBack;
		}

		public override void Init()
		{
			TimeManager.AddTimeResetListener(TimeReset);
			HotfixArenaManager.topArenaHandler.OnTime += OnTime;
			HotfixArenaManager.topArenaHandler.OnChampInfoBack += OnChampInfoBack;
		}

		private void TimeReset(TimeResetType type)
		{
			if (type == TimeResetType.Zero)
				TreDispatch();
		}
		private void OnTime(Int32 time)
		{
			TreDispatch();
		}

		void OnChampInfoBack(List<TopArenaChampionInfo> list)
		{
			TreDispatch();
		}

		void TreDispatch()
		{
			TopArenaChampionInfo info;
			if (HotfixArenaManager.topArenaHandler.HasSelfInChampion(out info))
			{
				DispatchNotifyWithId(info.FightGroup);
			}
		}

		public override Int32 GetCountById(Object id)
		{
			if(HotfixArenaManager.topArenaHandler.IsOpen(false))
			{
				// A boxed Int32 id limits the check to that fight group; null or any other type
				// falls to the branch that checks whichever group the player is in.
				if(id != null&&id is Int32 )
				{
					Int32 fightGroup = (Int32)id;
					TopArenaChampionInfo info;
					if(HotfixArenaManager.topArenaHandler.HasSelfInChampion(out info) && info.FightGroup == fightGroup)
					{
						Int32 matchStatus = TopArenaUtil.GetMatchState(info.Time);
						// The click flag is looked up by season and group, so reading one group
						// leaves the others unaffected.
						Boolean isRead = HotfixPlayerPrefsUtil.GetTopArenaFightGrupClick(HotfixArenaManager.topArenaHandler.GetMatchSeason(), fightGroup);
						if(matchStatus == 1 && !isRead)
							return 1;
					}
				}
				else
				{
					TopArenaChampionInfo info;
					if(HotfixArenaManager.topArenaHandler.HasSelfInChampion(out info))
					{
						Int32 matchStatus = TopArenaUtil.GetMatchState(info.Time);
						Boolean isRead = HotfixPlayerPrefsUtil.GetTopArenaFightGrupClick(HotfixArenaManager.topArenaHandler.GetMatchSeason(), info.FightGroup);
						if(matchStatus == 1 && !isRead)
							return 1;
					}
				}
			}
			return 0;
		}
	}
}
