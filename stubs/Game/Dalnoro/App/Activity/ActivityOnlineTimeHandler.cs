// Stand-in for the client's ActivityOnlineTimeHandler: the handler of the online-time activity (awards for time spent online each day).
// The client's notify type for it appears nowhere in src: the stand-in gives it 19002.
// Left empty: Reset, OnLoginOut (no state of its own: the time online is the activity's step); InitJson (src shows no JSON keys
// for it); JoinActivity (no src job reads what it does: the claim goes through the award request); OnActivityPush (a push's step
// and JSON are already read by the manager); AddGetAward (the claim is kept in the activity's own record by the manager);
// Initialize (nothing to make before the server's data); OnlyRefresh (src shows no keys of the public info for it).
using System;
using System.Collections.Generic;
using Dalnoro.Defined;
using Qingame.Sproto;

namespace Dalnoro.App.Activity
{
    public class ActivityOnlineTimeHandler : BaseActivityHandler
    {
        // Seconds online today, as the server last reported them in the activity step.
        public long GetDayOnlineLength(ActivityInfo info)
        {
            return info == null ? 0 : info.step;
        }

        // The first online-time row not yet claimed, and the activity it belongs to.
        public ActivityOnlineTimeDefinition GetOnlineDef(out ActivityInfo info)
        {
            info = ActivityManager.GetActivityInfoByteType("onlineTime");
            if (info == null)
            {
                return null;
            }
            foreach (BaseChildActivityDefinition child in info.definition.childList)
            {
                ActivityOnlineTimeDefinition def = child as ActivityOnlineTimeDefinition;
                if (def != null && !ActivityManager.IsGetAwardOver(info, def))
                {
                    return def;
                }
            }
            return null;
        }

        public bool IsCanGet(ActivityInfo info, ActivityOnlineTimeDefinition def)
        {
            return info != null && def != null && GetDayOnlineLength(info) >= def.onlineTime && !ActivityManager.IsGetAwardOver(info, def);
        }

        public override void Reset()
        {
        }

        public override void InitJson(ActivityInfo info, string json)
        {
        }

        public override bool InitGotJson(ActivityInfo info, string gotJson)
        {
            return true;
        }

        public override void JoinActivity(SpRpcResult sp, ActivityInfo info, uint subId, int? param, int? param2, List<uint> joinResultList, int paramResult1, bool flag, object inside)
        {
        }

        public override void OnActivityPush(ActivityInfo info, SpRpcResult obj)
        {
        }

        public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null)
        {
        }

        public override int GetNotifyType(ActivityDefinition info)
        {
            return 19002;
        }

        public override void Initialize(ActivityInfo activityInfo)
        {
        }

        public override void OnLoginOut()
        {
        }

        public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
        {
        }
    }
}
