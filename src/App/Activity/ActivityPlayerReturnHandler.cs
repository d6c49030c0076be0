/*
 * Keeps a start-time record per returning-player activity, decides whether that activity is shown,
 * and adds reported counts of a configured item to related fund activities. InitJson creates or
 * fetches the record for an activity id and fills its start time from the "st" field.
 * NotNarrowActivityOpenRange later compares the derived end time with server local time.
 * Initialize subscribes OnItemChange to item count changes. OnLoginOut unsubscribes and clears the
 * records, while Reset only clears them.
 */
using System.Collections.Generic;
using Qingame.Sproto;
using Qingame.Utils;
using Dalnoro.App.Activity;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Enums;
using UnityEngine;
using System;
using Dalnoro.Hotfix;
using System.Collections;

namespace Dalnoro.App.Activity
{
public class ActivityPlayerReturnHandler : BaseActivityHandler
{
    /// <summary>
    /// When true, IsShowActivity and NotNarrowActivityOpenRange report Show whatever the activity
    /// data says.
    /// </summary>
    public static bool Debug_AlwaysShow = false;
    /// <summary>
    /// Invoked with a related activity's id and its updated step after OnItemChange adds to that
    /// step.
    /// </summary>
    public static Action<uint,long> ItemTaskChange;
    public class ActivityPlayerReturnData
    {
        public DateTime startTime; //这个是服务器的时间转换成容器上的时间
        public uint mainAcitivyId;

        public DateTime endTime
        {
            get
            {
                // Drops the time of day before adding duration days: a start at 15:30 on day 10
                // with duration 7 ends at midnight of day 17.
                DateTime start = new DateTime(this.startTime.Year, this.startTime.Month, this.startTime.Day);
                return start.AddDays(def.duration);
            }
        }

        public ActivityInfo activityInfo
        {
            get
            {
                return ActivityManager.GetActivityInfo(this.mainAcitivyId);

            }
        }


        public ActivityRegressionDefintion def
        {
            get
            {
                // Reads the first child definition of the activity found by mainAcitivyId; the
                // "as" cast yields null if that child is another definition type.
                return this.activityInfo.definition.childList[0] as ActivityRegressionDefintion;
            }
        }

    }


    /// <summary>
    /// Keyed by activity id, the same value stored in each record's mainAcitivyId.
    /// </summary>
    public Dictionary<uint,ActivityPlayerReturnData> datas = new Dictionary<uint, ActivityPlayerReturnData>();

    public bool IsShowActivity()
    {
        ActivityInfo info = ActivityManager.GetActivityInfoByteType(HotfixActivityType.Regression, true);
        if ((info != null && ActivityManager.IsShowActivity(info) == ActivityShowState.Show) || Debug_AlwaysShow)
        {
            return true;
        }
        return false;
    }

    public ActivityPlayerReturnData GetData(uint id,bool force = false)
    {
        ActivityPlayerReturnData data;
        if (datas.TryGetValue(id, out data))
        {
            return data;
        }
        else
        {
            // A record created here starts at DateTime.MinValue, so its end time lies in the past
            // and it stays hidden until InitJson reads a start time.
            if (force)
            {
                ActivityPlayerReturnData newData = new ActivityPlayerReturnData();
                newData.startTime = DateTime.MinValue;
                datas[id] = newData;
                newData.mainAcitivyId = id;
                return newData;
            }
        }
        return null;
    }


    public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null){}
    public override int GetNotifyType(ActivityDefinition info)
    {
        return (int)ActivityShareDataType.PlayerReturn;
    }
    public override bool InitGotJson(ActivityInfo info, string gotJson){return false;}

    public override void Initialize(ActivityInfo activityInfo)
    {
        // Removing first keeps a single subscription when Initialize runs more than once.
        ItemManager.OnCountChange-=OnItemChange;
        ItemManager.OnCountChange+=OnItemChange;
    }

    public override void InitJson(ActivityInfo info, string json)
    {
        // Forcing creation means a record exists even when the json does not decode or has no "st"
        // field.
        ActivityPlayerReturnData data = GetData(info.id,true);
        Hashtable ss = JsonUtil.jsonDecode(json) as Hashtable;
        if (ss != null)
        {
            if (ss["st"] != null)
            {
                // "st" is read as a timestamp and converted to server local time.
                long timestamp = Convert.ToInt64(ss["st"]);
                data.startTime = TimeUtil.ToServerLocalDateTime(timestamp);
            }
        }
    }
    public override void JoinActivity(SpRpcResult sp, ActivityInfo info, uint subId, int? param,
    int? param2, List<uint> joinResultList, int paramResult1, bool flag, object inside)
    {
    }

    public override void OnActivityPush(ActivityInfo info, SpRpcResult obj)
    {
        
    }

    public override void OnLoginOut()
    {
        ItemManager.OnCountChange-=OnItemChange;
        datas.Clear();
    }

    public override void OnlyRefresh(SpObject spobj, ActivityInfo info){}

    public override void Reset()
    {
        datas.Clear();
    }

    public ActivityShowState NotNarrowActivityOpenRange(ActivityInfo info)
    {
        if (Debug_AlwaysShow)
        {
            return ActivityShowState.Show;
        }
        // No force here, so an activity that never went through InitJson has no record and is
        // hidden.
        ActivityPlayerReturnData data = GetData(info.id);
        if (null == data)
        {
            return ActivityShowState.Hide;
        }

        DateTime now = TimeManager.GetServerLocalDateTime();
        // Shown only while the end time is strictly later than server local time.
        if (data.endTime > now)
        {
            return ActivityShowState.Show;
        }

        return ActivityShowState.Hide;
    }


    void OnItemChange(uint itemId,long count)
    {
        ActivityInfo info = ActivityManager.GetActivityInfoByteType(HotfixActivityType.Regression, true);
        // Negative counts are ignored, so only non-negative counts reach the related activities.
        if (count<0)
        {
            return;
        }
        if (info!=null)
        {
            ActivityRegressionDefintion def = info.definition.childList[0] as ActivityRegressionDefintion;
            if (itemId == def.itemId)
            {
                // Only related activities of type "fundLevel" whose fund type is item count are
                // changed; their step grows by the count, so step 5 with count 3 becomes 8.
                for (int i = 0; i < info.definition.relationIds.Length; i++)
                {
                    
                    ActivityInfo activityInfo = ActivityManager.GetActivityInfo(info.definition.relationIds[i]);
                    if (activityInfo.definition.type == "fundLevel" && HotActivityFundLevelDefinition.fundType(activityInfo.definition.childList[0] as ActivityFundLevelDefinition) == HotActivityFundLevelDefinition.type_ItemCount)
                    {
                        activityInfo.step += count;
                        ItemTaskChange?.Invoke(activityInfo.id,activityInfo.step);
                    }
                }
            }
        }
    }

}
}
