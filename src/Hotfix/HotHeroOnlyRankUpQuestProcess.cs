/*
 * Keeps a static list of every quest process that has been initialised, until that process is
 * destroyed, so that HeroActive can push completion onto the tracked processes whose private _rank
 * is 5. Init and Destroy each run the replaced method first, then add the process to the list or
 * remove it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Quest;
using wxb;


namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease]
	[ReplaceType(typeof(HeroOnlyRankUpQuestProcess))]
	internal class HotHeroOnlyRankUpQuestProcess
	{
		[ReplaceFunction]
		private static void Init(HeroOnlyRankUpQuestProcess process, QuestInfo info)
		{
			__Hotfix_Init.Invoke(process, info);
			_list.Add(process);
		}

        private static List<HeroOnlyRankUpQuestProcess> _list = new List<HeroOnlyRankUpQuestProcess>();
        
		public static void HeroActive(uint[] ids)
		{
			if (_list.Count <= 0)
			{
				return;
			}
			if (ids != null && ids.Length > 0)
			{
				List<HeroOnlyRankUpQuestProcess> processes = new List<HeroOnlyRankUpQuestProcess>();
				// Iterates a snapshot, so the loop is unaffected if _list changes while a process
				// is being completed.
				processes.AddRange(_list);
				for (int i = 0; i < processes.Count; i++)
				{
					if (Convert.ToByte(ClassPrivateTool.GetPrivateField(processes[i], "_rank")) == 5)
					{
						// The completion target is the current step plus the number of ids; e.g.
						// step 2 with 3 ids gives 5.
						long maxStep = processes[i].Info.CurrentStep + ids.Length;
						processes[i].SetProcessComplete(maxStep);
					}
				}
			}
		}

		[ReplaceFunction]
		public static void Destroy(HeroOnlyRankUpQuestProcess process)
		{
			__Hotfix_Destroy.Invoke(process);
			if (_list.Contains(process))
			{
				_list.Remove(process);
			}
		}

        private static wxb.Hotfix __Hotfix_Init;
        private static wxb.Hotfix __Hotfix_Destroy;
    }
}
