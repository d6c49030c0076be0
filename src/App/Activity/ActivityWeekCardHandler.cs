/*
 * Keeps week-card state in one WeekCardInfo shared by every call: InitJson and Initialize create
 * it on demand and bind it to the activity, and Reset and OnLoginOut clear it. JoinActivity
 * applies server results: a claim records a day in getAwardDict, and a flip records a slot. Once
 * seven slots are open and no card is active, a flip starts a new card cycle. Day counts compare
 * calendar dates from the card's start time to the shifted server time, feeding CurDay, LeftDay,
 * TryGetCurDef and HasAward.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Qingame.Sproto;
using Qingame.Utils;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.App.Activity
{
    public class WeekCardInfo
    {
		//活动信息
        public ActivityInfo info;

		//已经开的次数
		public int hasOpenNum;
		//剩余可以开的次数  
		public int curLeftOpenNum => (int)info.step - hasOpenNum;
		//1，2，3 是否开启过
		public List<int> hasOpenIndexList;
		//下一张卡图的Index
		public int nextCardImgIndex;
		//当前卡卡图得到的时间
		public DateTime curCardAcTime;
		//当前的卡图index （PS:每次周卡卡片被开完7次的时候更新）
		public int curCardImgIndex;

		/// <summary>
		/// Creates the list on first use; duplicates are kept.
		/// </summary>
		public void AddOpenedIndex(int index)
		{
			if (hasOpenIndexList == null)
			{
				hasOpenIndexList = new List<int>();
			}
			hasOpenIndexList.Add(index);
		}

		public void Reset()
        {
			info = null;
            hasOpenNum = 0;
            hasOpenIndexList = null;
			nextCardImgIndex = 0;
			curCardAcTime = DateTime.MinValue;
            curCardImgIndex = 0;
        }
    }

    public class ActivityWeekCardHandler : BaseActivityHandler
    {

		//周卡信息
		private WeekCardInfo weekCardInfo;

		public override void Reset()
		{
			weekCardInfo?.Reset();
		}

        /// <summary>
        /// Null info leaves state untouched. Key m sets the open count, n the next image index,
        /// list the opened slots (appended), ct the start time and cn the current image index.
        /// Absent keys keep earlier values.
        /// </summary>
        public override void InitJson(ActivityInfo info, string json)
		{
			if (null == info)
				return;
			Hashtable map = null;
			map = JsonUtil.jsonDecode(json) as Hashtable;
			if (weekCardInfo == null)
			{
				weekCardInfo = new WeekCardInfo();
			}
			weekCardInfo.info = info;
			if(map != null)
			{
				object o = map["m"];
				if (o != null)
				{
					weekCardInfo.hasOpenNum = Convert.ToInt32(o);
				}
				o = map["n"];
				if (o != null)
                {
					weekCardInfo.nextCardImgIndex = Convert.ToInt32(o);
				}
				o = map["list"];
				if(o != null)
				{
					ArrayList l = o as ArrayList;
					for (var i = 0; i < l.Count; i++)
					{
						weekCardInfo.AddOpenedIndex((int)l[i]);
					}
				}

				o = map["ct"];
				if (o != null)
				{
					weekCardInfo.curCardAcTime = TimeUtil.ToServerLocalDateTime(Convert.ToInt64(o));
				}
				o = map["cn"];
				if (o != null)
                {
                    weekCardInfo.curCardImgIndex = Convert.ToInt32(o);
				}
			}
		}

		public override void Initialize(ActivityInfo info)
		{
			if (null == info)
				return;
			if(weekCardInfo == null)
            {
				weekCardInfo = new WeekCardInfo();
			}
            weekCardInfo.info = info;
		}

		public override bool InitGotJson(ActivityInfo info, string gotJson)
		{
			return true;
		}

		public override int GetNotifyType(ActivityDefinition info)
		{
			return 10040;
		}

		public override void OnLoginOut()
		{
			weekCardInfo?.Reset();
		}

		public override void OnActivityPush(ActivityInfo info, SpRpcResult obj)
		{
			
		}

		public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null)
		{
		}

		public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
		{
			
		}

		public override void JoinActivity(SpRpcResult sp,
			ActivityInfo info,
			uint subId,
			int? param,
			int? param2,
			List<uint> joinResultList,
			int paramResult1, bool flag,
			object inside)
		{
			// Results for other activities are ignored.
			if (info.id != Info.info.id)
				return;
		  
            if (param == 1)
			{
				//领取：1，subId 对应天数，param2 null，
				info.getAwardDict.Add(subId, 1);
				return;
			}

			if (param == 2)
			{
				//每个格子翻牌：
				Info.AddOpenedIndex((int)param2);
				Info.hasOpenNum += 1;
				// A new cycle clears counters and claims, moves the next image to current, takes
				// paramResult1 as the next image and restarts the start time at now.
				if (!IsActivatedWeekCard && Info.hasOpenIndexList.Count >= 7)//一次周卡翻牌过来
				{
					Info.hasOpenIndexList.Clear();
					Info.hasOpenNum = 0;
					Info.info.step = 0; //激活的次数，翻牌的次数记录下 + 1
					Info.info.getAwardDict.Clear();//全部领取置位
					Info.curCardImgIndex = Info.nextCardImgIndex;
					Info.nextCardImgIndex = paramResult1;
					Info.curCardAcTime = TimeManager.GetServerLocalDateTime();//刷新激活的时间
				}
			}
		}

		#region 自定义

        #region 属性和方法

		public WeekCardInfo Info => weekCardInfo;

		public bool isHaveData
		{
			get
			{
				if (Info == null || Info.info == null)
					return false;
				return true;
			}
		}
		

		/// <summary>
		/// 是否激活了周卡
		/// 无激活：激活时间的5点的0分 + 6天 = 当前时间 < 尽量最大（30号）  为false
		/// 当前时间=5点的0分4秒
		/// 可以看到的=激活当天直到最大天，最大天的意思=最多看到
		/// </summary>
		public bool IsActivatedWeekCard => LeftDay() > 0;

		/// <summary>
		/// 获取第一个子配置
		/// </summary>
		/// <returns></returns>
		public ActivityWeekCardDefinition GetFirstChildDef()
		{ 
			// Needs bound info and a non-empty child list.
			return weekCardInfo.info.definition.childList[0] as ActivityWeekCardDefinition;
		}

		/// <summary>
		/// 获取当天的配置
		/// </summary>
		/// <param name="def">out 当天的配置</param>
		/// <returns></returns>
		public bool TryGetCurDef(out ActivityWeekCardDefinition def)
		{
			def = null;
			if (weekCardInfo == null)
				return false;
			// curDay indexes the child list directly, so day 0 is the first child. Example: a
			// start on the 1st and now on the 3rd give child 2. Returns false past the max day or
			// when the server date is before the start date.
			int curDay = GetDays(weekCardInfo.curCardAcTime, GetServerLocalDateTime());
			if (curDay > GetMaxDay())//固定天数代表的是昨日
			{
				return false; //过期
			}
			if(curDay < 0)
			{
				Debugger.LogError($"时间倒流了！相差天数：{curDay},激活时间：{weekCardInfo.curCardAcTime},修正过的服务器时间：{GetServerLocalDateTime()}");
				return false;//时间倒流了
			}
			def = weekCardInfo.info.definition.childList[curDay] as ActivityWeekCardDefinition;
			return true;
		}

		/// <summary>
		/// 判断是否有可以领取的奖励
		/// </summary>
		/// <returns></returns>
		public bool HasAward(out ActivityWeekCardDefinition def)
		{
			def = null;
			if (Info == null)
				return false;
			if (Info.info == null)
				return false;
			var l = Info.info.definition.childList;
		  
            // Days 0 through today are scanned in order, and the first child that ActivityManager
            // reports as not fully claimed is returned, so earlier unclaimed days come first.
            for(int i = 0; i < l.Count && i <= CurDay(); i++)
			{
				if (!ActivityManager.IsGetAwardOver(l[i]))
				{
					def = l[i] as ActivityWeekCardDefinition;
					return true;
				}
			}
			return false;
		}

		public void ReqJoinActivity(uint activityId, uint subId, int param1, int? param2 = null, bool isShowGet = false, object inside = null)
		{
			ActivityManager.ReqJoinActivity(activityId, subId, param1, param2, isShowGet, inside);
		}
		#endregion
		#region 时间计算

		/// <summary>
		/// 周卡剩余天数
		/// </summary>
		/// <returns></returns>
		public int LeftDay()
		{
			if (weekCardInfo == null)
				return 0;
			int curDay = GetDays(weekCardInfo.curCardAcTime, GetServerLocalDateTime());
			if(curDay < 0)
			{
				return 0; //时间倒流了
			}
			// Example: max day 7 and current day 2 give 5; past day 7 the result clamps to 0,
			// which also makes IsActivatedWeekCard false.
			int leftDay = GetMaxDay() - curDay;
			if(leftDay < 0)
			{
				leftDay = 0; 
			}
			return leftDay;
		}

		/// <summary>
		/// 当前是周卡的第几天
		/// </summary>
		/// <returns></returns>
		public int CurDay()
		{
			// Unlike LeftDay, this needs Info set, and it clamps a negative day to 0 instead of
			// returning early.
			int curDay = GetDays(Info.curCardAcTime, GetServerLocalDateTime());
			if (curDay < 0)
			{
				curDay = 0; //时间倒流了,显示第一天
			}
			return curDay;
		}

		/// <summary>
		/// 获取周卡的图片Id
		/// </summary>
		public uint GetWeekCardImgId(int index)
		{
			// index is one-based and 0 means no image. Example: index 2 reads imgId[1] from the
			// first child, and an index past the array logs an error and returns 0.
			if (index == 0)
				return 0;

            if (weekCardInfo == null)
            {
				Debugger.LogError("周卡信息为空!");
				return 0;
			}

			var l = weekCardInfo.info.definition.childList;
			if(l == null || l.Count == 0)
            {
				Debugger.LogError($"周卡子列表为空!{weekCardInfo.info.id}");
				return 0;
            }

			var def = weekCardInfo.info.definition.childList[0] as ActivityWeekCardDefinition;

			if (def == null)
			{
				Debugger.LogError($"周卡配置表错误！id:{weekCardInfo.info.id}");
				return 0;
			}
			if (def.imgId == null || def.imgId.Length == 0)
				return 0;
			index--;
			if (index > def.imgId.Length - 1)
			{
				Debugger.LogError($"超出索引 index:{index}");
				return 0;
			}
				
			return def.imgId[index];
		}

        #region 具体计算
		/// <summary>
		/// Only dates are compared, so 23:59 to 00:01 the next day counts as 1.
		/// </summary>
		private int GetDays(DateTime start, DateTime end)
		{
			DateTime s = new DateTime(start.Year, start.Month, start.Day);
			DateTime e = new DateTime(end.Year, end.Month, end.Day);
			var val = e - s;
			return val.Days;
		}

		/// <summary>
		/// LeftDay and TryGetCurDef bound the card by this value; the last child must be a
		/// week-card definition.
		/// </summary>
		public int GetMaxDay()
		{
			//活动下的最后一个子项的活动天数就是最大天数。
			return (Info.info.definition.childList[Info.info.definition.childList.Count - 1] as ActivityWeekCardDefinition).day;
		}

        private DateTime GetServerLocalDateTime()
        {
			//在5点5秒的时候开始计算，不管是否已经领取了相应活动的奖励。
			//活动开启后一直计算时间l
			return TimeManager.GetFiveRefreshLocalDateTime().AddSeconds(5);
        }
        #endregion
        #endregion
        #endregion
    }
}
