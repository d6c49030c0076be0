// Stand-in for the client's ActivityWorldBossHandler: the handler of the world-boss activity.
// The client's notify type for it appears nowhere in src: the stand-in gives it 19008.
// Left empty: Reset, OnLoginOut (no state of its own: the boss's public info is handed to its listeners); InitJson (src shows no
// JSON keys for it); JoinActivity (src shows no keys of the fight's answer); OnActivityPush (a push's step and JSON are already
// read by the manager); AddGetAward (the claim is kept in the activity's own record by the manager); Initialize (nothing to make
// before the server's data); OnlyRefresh (the public info reaches src through GetActivityPublicInfoSuccess, which src's patch
// calls).
using System;
using System.Collections.Generic;
using Dalnoro.Defined;
using Qingame.Sproto;

namespace Dalnoro.App.Activity
{
    public class ActivityWorldBossHandler : BaseActivityHandler
    {
        public event Action<SpObject, uint> OnPublicInfo;

        public void GetActivityPublicInfoSuccess(SpObject resultObj, uint activityId)
        {
            OnPublicInfo?.Invoke(resultObj, activityId);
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
            return 19008;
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
