/***********************************************

					活动挑战管理器


************************************************/

using Dalnoro.App.Quest;
using Dalnoro.App.Activity;
using System.Collections.Generic;

namespace Dalnoro.App
{
	public class ActivityChallengeProcessManager
	{
		/// <summary>
		/// Holds one quest process per activity id and subId pair. It stays null until the first
		/// InitList, and ClearList tolerates that.
		/// </summary>
		private List<BaseQuestProcess> _list;

		/// <summary>
		/// Removing the handler before adding it keeps a single OnTargetReach subscription however
		/// often Initialize runs. It then destroys and drops every tracked process.
		/// </summary>
		public void Initialize()
		{
			HotfixActivityManager.activityChallengeHandler.OnTargetReach -= OnTargetComplete;
			HotfixActivityManager.activityChallengeHandler.OnTargetReach += OnTargetComplete;
			ClearList();
		}

		/// <summary>
		/// Acts only once the award is marked taken. Remove returns false when no process matched,
		/// so Destroy runs only on a process that was actually tracked.
		/// </summary>
		private void OnTargetComplete(PilePrizeInfo info)
		{
			if (info.hasGetAward)
			{
				BaseQuestProcess processByCarnivalInfo = GetProcessByCarnivalInfo(info.Id, info.subId);
				if (_list.Remove(processByCarnivalInfo))
				{
					processByCarnivalInfo.Destroy();
				}
			}
		}

		private BaseQuestProcess GetProcessByCarnivalInfo(uint id, uint subId)
		{
			for (int i = 0; i < _list.Count; i++)
			{
				if (_list[i].Info.Id == id && (_list[i].Info as PilePrizeInfo).subId == subId)
				{
					return _list[i];
				}
			}
			return null;
		}

		/// <summary>
		/// AddProcessList skips pairs that already have a process, so repeated calls for one
		/// activity add no duplicates.
		/// </summary>
		public void InitList(uint id)
		{
			if (_list == null)
			{
				_list = new List<BaseQuestProcess>();
			}
			List<PilePrizeInfo> needProcessList = HotfixActivityManager.activityChallengeHandler.GetNeedProcessList(id);
			AddProcessList(needProcessList);
		}

		public void ClearList()
		{
			if (_list != null)
			{
				for (int i = 0; i < _list.Count; i++)
				{
					_list[i].Destroy();
				}
				_list.Clear();
			}
		}

		private void AddProcessList(List<PilePrizeInfo> list)
		{
			if (list != null)
			{
				for (int i = 0; i < list.Count; i++)
				{
					PilePrizeInfo pilePrizeInfo = list[i];
					if (GetProcessByCarnivalInfo(pilePrizeInfo.Id, pilePrizeInfo.subId) == null)
					{
						// The process is added to _list before Init receives its PilePrizeInfo.
						BaseQuestProcess processByInfo = QuestProcessManager.GetProcessByInfo(pilePrizeInfo.Definition.processType);
						_list.Add(processByInfo);
						processByInfo.Init(pilePrizeInfo);
					}
				}
			}
		}
	}
}
