/*
 * Tracks treasure state per activity: GetInfo finds or creates one ActivityTreasuryInfo per
 * ActivityInfo, and Reset drops them all. Box claim counts per group are loaded from the got JSON
 * and grow by one per AddGetAward. InitJson loads claimed ids from the log array, and JoinActivity
 * adds progress to step and appends a returned id. IsRedPoint combines claim counts, step progress
 * and the held count of a cost item to decide whether a prompt shows.
 */
using Qingame.Sproto;
using Qingame.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;

namespace Dalnoro.App.Activity
{
	/** 宝藏 */
	public class ActivityTreasuryHandler : BaseActivityHandler
	{
		private List<ActivityTreasuryInfo> _list = new List<ActivityTreasuryInfo>();

		public override void Reset()
		{
			_list.Clear();
		}

		/// <summary>
		/// Null info counts as handled. Keys become group bytes and values claimed box counts,
		/// overwriting existing entries. Example: {"1":2} sets group 1 to 2.
		/// </summary>
		public override bool InitGotJson(ActivityInfo info, string gotJson)
		{
			if (null == info)
				return true;

			if (!string.IsNullOrEmpty(gotJson))
			{
				var treasureInfo = GetInfo(info);
				var map = JsonUtil.jsonDecode(gotJson) as Hashtable;
				// A string that is not a JSON object decodes to null here and leaves the counts
				// untouched.
				if (null != map)
				foreach (DictionaryEntry en in map)
				{
					byte type = Convert.ToByte(en.Key);
					int boxCount = Convert.ToInt32(en.Value);
					treasureInfo.hashtable[type] = boxCount;
				}
			}
			return true;
		}

		public override int GetNotifyType(ActivityDefinition info)
		{
			return 10114;
		}

		/// <summary>
		/// Matching is by reference, and a miss creates and keeps a new entry, so the result is
		/// never null.
		/// </summary>
		public ActivityTreasuryInfo GetInfo(ActivityInfo info)
		{
			for (int i = 0; i < _list.Count; i++)
			{
				if (_list[i].info == info)
				{
					return _list[i];
				}
			}

			ActivityTreasuryInfo treasureInfo = new ActivityTreasuryInfo();
			treasureInfo.info = info;
			_list.Add(treasureInfo);
			return treasureInfo;
		}

		//宝箱领取成功可直接存储。
		public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null)
		{
			if (null == info)
				return;

			var treasureInfo = GetInfo(info);
			// The child with the matching subId has its group's count raised by one, starting at 1
			// when absent. If that child is not a treasury definition, the search stops with no
			// change.
			for (int i = 0; i < info.definition.childList.Count; i++)
			{
				var child = info.definition.childList[i];
				if (child.subId == subId)
				{
					ActivityTreasuryDefinition def = child as ActivityTreasuryDefinition;
					if (null == def)
						break;

					if (treasureInfo.hashtable.ContainsKey(def.group))
					{
						treasureInfo.hashtable[def.group] = Convert.ToInt32(treasureInfo.hashtable[def.group]) + 1;
					}
					else
					{
						treasureInfo.hashtable[def.group] = 1;
					}
					break;
				}
			}
		}

		/// <summary>
		/// Box children are checked when their group differs from the last box group checked; one
		/// is due when need × (claimed + 1) ≤ step. Example: need 100, claimed 2 and step 300 give
		/// 300 ≤ 300, which is true. Otherwise costId takes the first non-box child's cost, and
		/// holding any of that item also returns true.
		/// </summary>
		public bool IsRedPoint(ActivityInfo info, out uint costId)
		{
			costId = 0;
			if (null != info)
			{
				var treasureInfo = GetInfo(info);
				byte lastGroup = 0;
				for (int i = 0; i < info.definition.childList.Count; i++)
				{
					var child = info.definition.childList[i];
					var def = child as ActivityTreasuryDefinition;
					// A child that is not an ActivityTreasuryDefinition makes def null and is
					// skipped.
					if (null == def)
						continue;
					if (def.type == ActivityTreasuryDefinition.Box)
					{
						if (lastGroup != def.group)
						{
							lastGroup = def.group;
							int getCount = 0;
							if (treasureInfo.hashtable.ContainsKey(def.group))
							{
								 getCount = Convert.ToInt32(treasureInfo.hashtable[def.group]);
							}
							getCount += 1;
							if (def.need * getCount <= info.step)
							{
								return true;
							}
						}
					}
					else if (costId == 0)
					{
						costId = def.costId;
					}
				}

				if (costId != 0 && ItemManager.GetItemCount(costId) > 0)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Progress is added only when both info and param are present; a nonzero paramResult1 is
		/// kept as a claimed id, with the list created on first use.
		/// </summary>
		public override void JoinActivity(
			SpRpcResult sp, ActivityInfo info, uint subId, int? param, int? param2, List<uint> joinResultList, int paramResult1, bool flag, object inside)
		{
			if (null != info && param != null)
			{
				info.step += param.Value;
			}

			if (paramResult1 != 0)
			{
				var treasureInfo = GetInfo(info);
				if (null != treasureInfo)
				{
					if (treasureInfo.gotIds == null) { treasureInfo.gotIds = new List<uint>(); }
					treasureInfo.gotIds.Add((uint)paramResult1);
				}
			}
		}

		public override void InitJson(ActivityInfo info, string json)
		{
			var treasureInfo = GetInfo(info);
			var map = JsonUtil.jsonDecode(json) as Hashtable;
			// When the decoded map has a log entry, gotIds is replaced rather than appended to.
			if (null != treasureInfo && null != map && map.ContainsKey("log"))
			{
				var logList = map["log"] as ArrayList;
				treasureInfo.gotIds = new List<uint>();
				for (int i = 0; i < logList.Count; i++)
				{
					treasureInfo.gotIds.Add(Convert.ToUInt32(logList[i]));
				}
			}
		}

		//登出
		public override void OnLoginOut()
		{

		}

		//初始化数据
		public override void Initialize(ActivityInfo activityInfo)
		{

		}

		public override void OnActivityPush(ActivityInfo info, SpRpcResult obj)
		{

		}

		public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
		{

		}
	}
}
