/***********************************************

			活动挑战处理器


************************************************/
using Qingame.Sproto;
using Qingame.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using Dalnoro.App.Quest;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.Activity;

namespace Dalnoro.App
{
	/// <summary>
	/// Holds challenge-activity progress as lists of PilePrizeInfo keyed by activity id. It builds
	/// those lists from the activity definition, applies progress from JSON, server pushes and
	/// SetTargetPro, and reports changes through three events.
	/// </summary>
	public class ActivityChallengeHandler : BaseActivityHandler
	{
		/// <summary>
		/// Key is the activity id. Each list built by Initialize holds the aggregate entries
		/// (processType 33) first and the ordinary entries after them.
		/// </summary>
		public Dictionary<uint, List<PilePrizeInfo>> pilePrizeDict = new Dictionary<uint, List<PilePrizeInfo>>();

		/// <summary>
		/// Raised by SetTargetPro after OnTargetUpdate, and only when the new progress makes
		/// CanGetAward true; ActivityChallengeProcessManager subscribes to it.
		/// </summary>
		public Action<PilePrizeInfo> OnTargetReach;
		/// <summary>
		/// Raised by SetTargetPro each time an entry's CurrentStep actually changes.
		/// </summary>
		public Action<PilePrizeInfo> OnTargetUpdate;

		public ActivityChallengeProcessManager processManager = new ActivityChallengeProcessManager();

		/// <summary>
		/// Raised at the end of OnActivityPush for any non-null info, whether or not the push
		/// carried GotJson or Json.
		/// </summary>
		public Action<ActivityInfo> OnUpdatePush;

		public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null)
		{
		}

		public override int GetNotifyType(ActivityDefinition info)
		{
			return 0;
		}

		public override bool InitGotJson(ActivityInfo info, string gotJson)
		{
			return true;
		}

		/// <summary>
		/// Sets hasGetAward to true only for entries whose subId is in subList and to false for all
		/// others, so a null or empty subList clears every flag. An unknown activity id does
		/// nothing.
		/// </summary>
		public void SetGetTimes(ActivityInfo aInfo, List<uint> subList)
		{
			List<PilePrizeInfo> prizeList = null;
			if (pilePrizeDict.TryGetValue(aInfo.id, out prizeList))
			{
				for (int i = 0; i < prizeList.Count; i++)
				{
					PilePrizeInfo pilePrizeInfo = prizeList[i];
					if (subList != null && subList.Contains(pilePrizeInfo.Definition.subId))
					{
						pilePrizeInfo.hasGetAward = true;
					}
					else
					{
						pilePrizeInfo.hasGetAward = false;
					}
				}
			}
		}

		/// <summary>
		/// Builds the list only once per activity id. Later calls for the same id return without
		/// change until Reset clears pilePrizeDict.
		/// </summary>
		public override void Initialize(ActivityInfo activityInfo)
		{
			if (activityInfo == null || activityInfo.definition.childList == null)
			{
				return;
			}
			if (!pilePrizeDict.ContainsKey(activityInfo.id))
			{
				List<PilePrizeInfo> ordinaryList = new List<PilePrizeInfo>();
				List<PilePrizeInfo> aggregateList = new List<PilePrizeInfo>();
				for (int i = 0; i < activityInfo.definition.childList.Count; i++)
				{
					ActivityChallengeDefinition activityChallengeDefinition = activityInfo.definition.childList[i] as ActivityChallengeDefinition;
					if (activityChallengeDefinition != null && activityChallengeDefinition.def != null)
					{
						PilePrizeInfo pilePrizeInfo = new PilePrizeInfo(activityInfo, activityChallengeDefinition.def);
						pilePrizeInfo.CurrentStep = 0L;
						// Entries with processType 33 become aggregates, and para2 lists the
						// subIds of the ordinary entries they group. For example, para2 "3,5"
						// links the ordinary entries whose subId is 3 or 5.
						if (33 == pilePrizeInfo.Definition.processType)
						{
							aggregateList.Add(pilePrizeInfo);
						}
						else
						{
							ordinaryList.Add(pilePrizeInfo);
						}
					}
				}
				for (int j = 0; j < aggregateList.Count; j++)
				{
					List<PilePrizeInfo> subList = new List<PilePrizeInfo>();
					// If para2 yields no array, the aggregate still receives an empty sub-list
					// through SetSubList.
					uint[] subIds = StringExtend.ToUintArray(aggregateList[j].Definition.para2, ',');
					if (subIds != null)
					{
						List<uint> subIdList = new List<uint>(subIds);
						for (int k = 0; k < ordinaryList.Count; k++)
						{
							PilePrizeInfo ordinaryPrize = ordinaryList[k];
							if (subIdList.IndexOf(ordinaryPrize.subId) != -1)
							{
								subList.Add(ordinaryList[k]);
							}
						}
					}
					aggregateList[j].SetSubList(subList);
				}
				// Aggregates go first, so code that walks the list meets them before the entries
				// they group.
				aggregateList.AddRange(ordinaryList);
				pilePrizeDict.Add(activityInfo.id, aggregateList);
				// Process objects are created only on this first build and only while the activity
				// has not ended.
				if (ActivityManager.GetActivityOpenState(activityInfo) != ActivityOpenState.End)
				{
					processManager.InitList(activityInfo.id);
				}
			}
		}

		/// <summary>
		/// Here id is the activity id. An entry must match both id and subId, and nothing fires
		/// when pro equals the current step. For example, setting 5 when CurrentStep is already 5
		/// raises no events.
		/// </summary>
		public void SetTargetPro(uint id, uint subId, long pro)
		{
			List<PilePrizeInfo> prizeList = null;
			if (pilePrizeDict.TryGetValue(id, out prizeList))
			{
				for (int i = 0; i < prizeList.Count; i++)
				{
					PilePrizeInfo pilePrizeInfo = prizeList[i];
					if (pilePrizeInfo != null && pilePrizeInfo.Id == id && pilePrizeInfo.Definition.subId == subId && pro != pilePrizeInfo.CurrentStep)
					{
						pilePrizeInfo.CurrentStep = pro;
						DispatchTargetUpdate(pilePrizeInfo);
						if (pilePrizeInfo.CanGetAward)
						{
							DispatchTargetComplete(pilePrizeInfo);
						}
					}
				}
			}
		}

		/// <summary>
		/// Initialize runs first so the list exists before steps are applied. Each JSON key is a
		/// process type and its value is the step count for every entry of that type.
		/// </summary>
		public override void InitJson(ActivityInfo activityInfo, string json)
		{
			Hashtable hashtable = JsonUtil.jsonDecode(json) as Hashtable;
			Initialize(activityInfo);
			if (hashtable != null)
			{
				foreach (DictionaryEntry item in hashtable)
				{
					int type = Convert.ToInt32(item.Key);
					long step = Convert.ToInt64(item.Value);
					GetGroupInfoList(activityInfo.id, type).ForEach(delegate (PilePrizeInfo infoItem)
					{
						int processType = infoItem.Definition.processType;
						// A step that is not lower than the current one always applies, and so
						// does any step for a type isLessProcess accepts. A lower step still
						// overwrites unless customerQuestType is null or contains the type.
						// Example: current 10, incoming 4, and a type absent from a non-null
						// customerQuestType gives a result of 4.
						if (step >= infoItem.CurrentStep || QuestProcessType.isLessProcess(processType))
						{
							infoItem.CurrentStep = step;
						}
						else if (ProjectDefined.GetInstance().customerQuestType != null && ProjectDefined.GetInstance().customerQuestType.IndexOf(processType) == -1)
						{
							infoItem.CurrentStep = step;
						}
					});
				}
			}
			// Award flags are recomputed here from ActivityManager.IsGetAwardOver, replacing
			// whatever SetGetTimes set earlier.
			List<PilePrizeInfo> list;
			if (pilePrizeDict.TryGetValue(activityInfo.id, out list))
			{
				for (int i = 0; i < list.Count; i++)
				{
					PilePrizeInfo pilePrizeInfo = list[i];
					pilePrizeInfo.hasGetAward = ActivityManager.IsGetAwardOver(pilePrizeInfo.Definition);
				}
			}
		}

		/// <summary>
		/// Maps the raw type through ActivityChallengeDefinition.GetType before comparing. It
		/// returns a new list, empty for an unknown id, whose items are the same objects stored in
		/// pilePrizeDict.
		/// </summary>
		public List<PilePrizeInfo> GetGroupInfoList(uint id, int type)
		{
			type = ActivityChallengeDefinition.GetType(type);
			List<PilePrizeInfo> matchList = new List<PilePrizeInfo>();
			List<PilePrizeInfo> prizeList;
			if (pilePrizeDict.TryGetValue(id, out prizeList))
			{
				for (int i = 0; i < prizeList.Count; i++)
				{
					PilePrizeInfo pilePrizeInfo = prizeList[i];
					if (pilePrizeInfo.Id == id && pilePrizeInfo.Definition.processType == type)
					{
						matchList.Add(pilePrizeInfo);
					}
				}
			}
			return matchList;
		}

		/// <summary>
		/// Returns the first entry matching both ids, or null when the activity or subId is absent.
		/// </summary>
		public PilePrizeInfo GetGroupInfo(uint id, uint subId)
		{
			new List<PilePrizeInfo>();
			List<PilePrizeInfo> list;
			if (pilePrizeDict.TryGetValue(id, out list))
			{
				return list.Find((PilePrizeInfo p) => p.Id == id && p.subId == subId);
			}
			return null;
		}

		public override void JoinActivity(SpRpcResult sp, ActivityInfo info, uint subId, int? param, int? param2, List<uint> joinResultList, int paramResult1, bool flag, object inside)
		{
		}

		/// <summary>
		/// GotJson replaces info.getAwardDict. The "fl" array in Json lists claimed subIds for
		/// SetGetTimes, and a Json that has no "fl" leaves the flags untouched.
		/// </summary>
		public override void OnActivityPush(ActivityInfo info, SpRpcResult obj)
		{
			if (info == null)
			{
				return;
			}
			if (obj.Data["GotJson"] != null)
			{
				string gotJson = obj.Data["GotJson"].AsString();
				info.getAwardDict.Clear();
				if (InitGotJson(info, gotJson))
				{
					ActivityManager.AnalysisActivityGotJsonBytype(info.definition.type, info, gotJson);
				}
			}
			if (obj.Data["Json"] != null)
			{
				Hashtable hashtable = JsonUtil.jsonDecode(obj.Data["Json"].AsString()) as Hashtable;
				if (hashtable != null && hashtable["fl"] != null)
				{
					ArrayList arrayList = hashtable["fl"] as ArrayList;
					List<uint> gotSubIds = new List<uint>();
					// If "fl" is not an ArrayList, the loop adds nothing and SetGetTimes then
					// clears every claimed flag.
					for (int i = 0; arrayList != null && i < arrayList.Count; i++)
					{
						uint item = Convert.ToUInt32(arrayList[i]);
						gotSubIds.Add(item);
					}
					SetGetTimes(info, gotSubIds);
				}
			}
			DispatchUpdatePush(info);
		}

		public override void OnLoginOut()
		{
		}

		public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
		{
		}

		/// <summary>
		/// Clearing the dictionary lets the next Initialize rebuild every activity.
		/// processManager.Initialize destroys the existing processes and re-subscribes to
		/// OnTargetReach.
		/// </summary>
		public override void Reset()
		{
			pilePrizeDict.Clear();
			processManager.Initialize();
		}

		/// <summary>
		/// Returns the entries whose step is not yet complete, or a new empty list for an unknown
		/// id.
		/// </summary>
		public List<PilePrizeInfo> GetNeedProcessList(uint id)
		{
			List<PilePrizeInfo> prizeList = new List<PilePrizeInfo>();
			if (!pilePrizeDict.TryGetValue(id, out prizeList) || prizeList == null)
			{
				return new List<PilePrizeInfo>();
			}
			return prizeList.FindAll(FilterNeedProcessList);
		}

		private bool FilterNeedProcessList(PilePrizeInfo info)
		{
			return !info.IsStepComplete;
		}

		private void DispatchTargetComplete(PilePrizeInfo info)
		{
			if (OnTargetReach != null)
			{
				OnTargetReach(info);
			}
		}

		private void DispatchTargetUpdate(PilePrizeInfo info)
		{
			if (OnTargetUpdate != null)
			{
				OnTargetUpdate(info);
			}
		}

		private void DispatchUpdatePush(ActivityInfo info)
		{
			if (OnUpdatePush != null)
			{
				OnUpdatePush(info);
			}
		}
	}
}
