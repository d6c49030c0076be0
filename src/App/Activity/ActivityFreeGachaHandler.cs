/*
 * Sets an activity's redIndex from its server JSON; every other override here does nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Qingame.Sproto;
using Qingame.Utils;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App;

namespace Dalnoro.App.Activity
{
    public class ActivityFreeGachaHandler : BaseActivityHandler
    {
        public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null)
        {

        }

        public override int GetNotifyType(ActivityDefinition info)
        {

            return 10060;
        }

        public override bool InitGotJson(ActivityInfo info, string gotJson)
        {

            return true;
        }

        public override void Initialize(ActivityInfo activityInfo)
        {

        }

        /// <summary>
        /// redIndex is first reset to 0. It becomes 1 only when "lt" holds a timestamp that falls
        /// on today once converted to server local time. JSON that is not an object, or that lacks
        /// "lt", leaves 0.
        /// </summary>
        public override void InitJson(ActivityInfo info, string json)
        {
            Hashtable data = JsonUtil.jsonDecode(json) as Hashtable;
            info.redIndex = 0;
            if (data != null && data["lt"] != null && TimeManager.IsInTodayTimeLocal(TimeUtil.ToServerLocalDateTime(Convert.ToInt64(data["lt"]))))
            {
                info.redIndex = 1;
            }
            
        }

        public override void JoinActivity(SpRpcResult sp, ActivityInfo info, uint subId, int? param, int? param2, List<uint> joinResultList, int paramResult1, bool flag, object inside)
        {

        }

        public override void OnActivityPush(ActivityInfo info, SpRpcResult obj)
        {

        }

        public override void OnLoginOut()
        {
            
        }

        public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
        {

        }

        public override void Reset()
        {

        }

    }
}
