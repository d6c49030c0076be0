/*
 * Keeps dragon-boat progress per activity: total distance, distance into the current stage, number
 * of completed stages and the last run's distance. State is created by Initialize or InitJson and
 * restored from the server's "n" total. JoinActivity advances it and stores the run's start and
 * end positions in the public animParmTempStart and animParmTempEnd fields. Reset and logout drop
 * all state.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using System.Collections;
using Dalnoro.App;
using Qingame.Sproto;
using Qingame.Utils;

namespace Dalnoro.App.Activity
{
    //龙舟赛
    public class ActivityDragonBoatData
    {
        public ActivityInfo info;
        public int allmileage;//总里程
        public int mileage;//里程
        public int getCount;//获得总次数
        public int lastRun;//上次跑出的次数
    }
	public class ActivityDragonBoatHandler : BaseActivityHandler
    {
        /// <summary>
        /// Start is the in-stage mileage before the last run. End is that mileage plus the run
        /// before wrapping, so it can exceed stMileage.
        /// </summary>
        public int animParmTempStart;
        public int animParmTempEnd;
        Dictionary<uint, ActivityDragonBoatData> _datas = new Dictionary<uint, ActivityDragonBoatData>();
        /// <summary>
        /// Creates a record only the first time an id is seen; later calls keep the existing
        /// progress and the first ActivityInfo.
        /// </summary>
        public void InitOnce(ActivityInfo activityInfo)
        {
            if (!_datas.ContainsKey(activityInfo.id))
            {
                var data = new ActivityDragonBoatData();
                _datas[activityInfo.id] = data;
                data.info = activityInfo;
            }
        }
        /// <summary>
        /// Returns null for an unknown id, and JoinActivity then does nothing.
        /// </summary>
        public ActivityDragonBoatData GetData(uint activityId)
        {
            if (_datas.ContainsKey(activityId))
            {
                return _datas[activityId];
            }
            return null;
        }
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

        public override void Initialize(ActivityInfo activityInfo)
        {
            InitOnce(activityInfo);
        }

        public override void InitJson(ActivityInfo info, string json)
        {
            InitOnce(info);
            var data = GetData(info.id);
            if (!string.IsNullOrEmpty(json))
            {
                Hashtable hash = JsonUtil.jsonDecode(json) as Hashtable;

                if(hash["n"] != null)
                {
                    ActivityDragonBoatDefinition def = info.definition.childList[0] as ActivityDragonBoatDefinition;
                    int allmile = Convert.ToInt32(hash["n"]);
                    data.allmileage = allmile;
                    // When stMileage is 0, only the total is stored and the stage count and
                    // in-stage mileage keep their previous values.
                    if (def.stMileage != 0)
                    {
                        // A total of 250 with stMileage 100 gives 2 completed stages and 50 into
                        // the third.
                        data.getCount = allmile / (int)def.stMileage;
                        data.mileage = allmile % (int)def.stMileage;
                    }
                }
            }
        }

        /// <summary>
        /// paramResult1 is the distance just run. With mileage 80, a run of 45 and stMileage 100,
        /// the end is 125, getCount rises by 1, mileage becomes 25 and allmileage grows by 45.
        /// </summary>
        public override void JoinActivity(SpRpcResult sp, ActivityInfo info, uint subId, int? param, int? param2, List<uint> joinResultList,int paramResult1,bool flag, object inside)
        {
            var data = GetData(info.id);
            if (data == null)
            {
                return;
            }
            ActivityDragonBoatDefinition def = info.definition.childList[0] as ActivityDragonBoatDefinition;
            animParmTempStart = data.mileage;
            animParmTempEnd = data.mileage + paramResult1;
            data.getCount += animParmTempEnd / (int)def.stMileage;
            data.mileage = animParmTempEnd % (int)def.stMileage;
            data.allmileage += paramResult1;
            data.lastRun = paramResult1;
        }

        public void ReqDraw(uint activityId, bool isTen)
        {
        }
        public override void OnActivityPush(ActivityInfo info, SpRpcResult obj)
        {

        }

        public override void OnLoginOut()
        {
            _datas.Clear();
        }

        public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
        {
            
        }

        public override void Reset()
        {
            _datas.Clear();
        }
        /// <summary>
        /// Returns 0 for an activity with no record; GetAllMileage below does the same.
        /// </summary>
        public int GetCurMileage(uint activityid)
        {
            if (_datas.ContainsKey(activityid))
            {
                return  _datas[activityid].mileage;
            }
            return 0;
        }
        public int GetAllMileage(uint activityid)
        {
            if (_datas.ContainsKey(activityid))
            {
                return _datas[activityid].allmileage;
            }
            return 0;
        }
    }

}
