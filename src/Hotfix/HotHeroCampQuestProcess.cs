/*
 * Keeps a static list of every HeroCampQuestProcess that has been initialised so that HeroActive
 * can advance camp quests when heroes are activated. Init adds the process after the original
 * runs. Destroy removes it from the list and detaches its private rank-up handler from
 * HeroManager.OnRankUpEvent. HeroActive counts, for each rank-5 process, how many of the given
 * hero uids belong to the process's camp, and adds that count to the quest step.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using Dalnoro.Defined;
using Dalnoro.App.UI;
using Dalnoro.App.Property;
using Dalnoro.App.Fight;
using Dalnoro.Module;
using Dalnoro.Enums;
using wxb;
using Dalnoro.App.Quest;

namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease, ReplaceType(typeof(HeroCampQuestProcess))]
	class HotHeroCampQuestProcess
	{
		static List<HeroCampQuestProcess> _list = new List<HeroCampQuestProcess>();

		static wxb.Hotfix __Hotfix_Init;
		static wxb.Hotfix __Hotfix_Destroy;

		[ReplaceFunction]
		private static void Init(HeroCampQuestProcess process, QuestInfo info)
		{
			__Hotfix_Init.Invoke(process, info);

			_list.Add(process);
		}

		public static void HeroActive(uint[] ids)
		{
			if (_list.Count <= 0)
			{
				return;
			}

			if (ids != null && ids.Length != 0)
			{
				// The loop runs over a copy, so it is unaffected if _list changes while processes
				// are being updated.
				List<HeroCampQuestProcess> tempList = new List<HeroCampQuestProcess>();
				tempList.AddRange(_list);
				for (int i = 0; i < tempList.Count; i++)
				{ 
					byte rank = Convert.ToByte(tempList[i].GetType().GetStaticNoPublicField("Rank"));
					byte camp = Convert.ToByte(tempList[i].GetPrivateField("_camp"));
					// Rank is a static non-public field on the process type; only processes with
					// rank 5 react, and all others are left as they are.
					if (rank == 5)
					{
						int campHeroCount = 0;
						for (int j = 0; j < ids.Length; j++)
						{
							HeroInfo heroInfo = HeroManager.GetInfoByUid(ids[j]);
							if (heroInfo != null
								&& heroInfo.definition != null
								&& camp == heroInfo.definition.camp)
							{
								campHeroCount++;
							}
						}

						if (campHeroCount > 0)
						{
							// Example: CurrentStep 2 with three given heroes in the process's camp
							// sets the progress to 5.
							tempList[i].SetProcessComplete(tempList[i].Info.CurrentStep + campHeroCount);
						}
					}
				}
			}
		}

		[ReplaceFunction]
		public static void Destroy(HeroCampQuestProcess process)
		{
			__Hotfix_Destroy.Invoke(process);

			try
			{
				if (_list.Contains(process))
				{
					_list.Remove(process);
				}

				// Rebuilds a delegate bound to this instance's private HeroManager_OnRankUpEvent
				// so it can be removed from the static event. Any exception from the lookup or
				// removal is swallowed.
				HeroManager.OnRankUpEvent -= ClassPrivateTool.GetDelegate(typeof(Action<HeroInfo>), "HeroManager_OnRankUpEvent", process.GetType(), process) as Action<HeroInfo>; 
			}
			catch
			{ 
			}
		}
	}
}
