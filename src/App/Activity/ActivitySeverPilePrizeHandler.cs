/*
 * Tracks one public-progress record per activity and fetches it from the server with a throttle.
 * GetInfo creates records lazily in _dict. When InitJson runs for an open activity, it asks for
 * public info only if more than 50 seconds have passed since the record's time. It stamps the time
 * before sending, so repeated calls inside that window send nothing. GetActivityPublicInfoSuccess
 * stores the returned step under its id and raises OnGetActivityPublicInfo. Reset and OnLoginOut
 * both clear every record.
 */
using System;
using System.Collections.Generic;
using Qingame.Sproto;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;

namespace Dalnoro.App.Activity
{
    public class ActivitySeverPilePrizeHandler : BaseActivityHandler
    {
        /// <summary>
        /// 当请求成功后会派发
        /// </summary>
        public Action<uint> OnGetActivityPublicInfo;




        /// <summary>
        /// 活动领取
        /// </summary>
        /// <param name="info"></param> 活动信息
        /// <param name="subId"></param> 活动子Id
        /// <param name="param1"></param> 额外参数
        public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null)
        {

        }

        /// <summary>
        /// 此处可以做红点处理
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public override int GetNotifyType(ActivityDefinition info)
        {
            // Fixed notify type for this activity kind.
            return 10123;
        }

        public override bool InitGotJson(ActivityInfo info, string gotJson)
        {
            return true;
        }

        /// <summary>
        /// 不要覆盖此方法，也不建议做其他处理
        /// </summary>
        /// <param name="activityInfo"></param>
        public override void Initialize(ActivityInfo activityInfo)
        {
        }

        public override void InitJson(ActivityInfo info, string json)
        {
            // Closed activities and null info never trigger a request.
            if(null!=info&& ActivityManager.GetActivityOpenState(info)==ActivityOpenState.OPEN)
            {
                ActivitySeverPilePrizeInfo data = GetInfo(info.id);
                if (data.isReqOpenPanel)
                {
                    // Stamping before the request starts the 50 second window now, not when the
                    // reply arrives.
                    data.time = TimeManager.GetServerLocalDateTime();
                    HotfixActivityManager.ReqPublicInfo(info.id);
                }
            }
        }

        /// <summary>
        /// Never returns null: a missing id gets a new record stored under it.
        /// </summary>
        public ActivitySeverPilePrizeInfo GetInfo(uint id)
        {
            ActivitySeverPilePrizeInfo info;
            if (!_dict.TryGetValue(id, out info))
            {
                info = new ActivitySeverPilePrizeInfo();
                _dict[id] = info;
            }
            return info;
        }

        /// <summary>
        /// 活动领取返回，由框架主动调用
        /// </summary>
        /// <param name="sp"></param> 网络返回的原始信息
        /// <param name="info"></param> 活动信息
        /// <param name="subId"></param>
        public override void JoinActivity(SpRpcResult sp, ActivityInfo info, uint subId, int? param,int? param2, List<uint> joinResultList,
            int paramResult1, bool flag, object inside)
        {


        }



        /// <summary>
        /// 收到activitypush到解析成功之间可能间隔比较长，这个方法可以做自定义功能
        /// </summary>
        /// <param name="info"></param>
        /// <param name="obj"></param>
        public override void OnActivityPush(ActivityInfo info, SpRpcResult obj)
        {
           
        }

        /// <summary>
        /// 遇到强制刷新操作，会调用此方法(一般不会用到)
        /// </summary>
        public override void OnLoginOut()
        {
            _dict.Clear();
        }

        /// <summary>
        /// 根据活动单独刷新
        /// </summary>
        /// <param name="spobj"></param>
        /// <param name="info"></param>
        public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
        {

        }

        /// <summary>
        /// 重置
        /// </summary>
        public override void Reset()
        {
            _dict.Clear();
        }

        public void GetActivityPublicInfoSuccess(SpObject resultObj,ActivityInfo info)
        {
            //活动ID
            if (null != resultObj["Step1"] && null != resultObj["Step2"] && null!=info)
            {
               
                ActivitySeverPilePrizeInfo data = GetInfo(info.id);
                uint id = resultObj["Step1"].AsUint();
                long step = resultObj["Step2"].AsLong();
                data.stepDict[id] = step;
                data.time = TimeManager.GetServerLocalDateTime();
                // Listeners receive the activity id, not the Step1 key.
                DispatchOnGetActivityPublicInfo(info.id);
            }


        }


        private void DispatchOnGetActivityPublicInfo(uint id)
        {
            if (null != OnGetActivityPublicInfo)
            {
                OnGetActivityPublicInfo(id);
            }
        }


        /// <summary>
        /// Records keyed by activity id.
        /// </summary>
        private Dictionary<uint, ActivitySeverPilePrizeInfo> _dict = new Dictionary<uint, ActivitySeverPilePrizeInfo>();



    }
}
