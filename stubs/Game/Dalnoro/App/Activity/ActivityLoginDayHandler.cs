// Stand-in for the client's activity handler ActivityLoginDayHandler: kept to what the hot-fix uses.
// Its notify type 232 is the one src registers the login-day red-dot handler under (ActivitySevenDayLoginNotifyHandler).
// Left empty: Reset, OnLoginOut (no state of its own: the days' claim counts are src's, kept by its patch); JoinActivity (no src
// job reads what it does: a claim goes through the award request); OnActivityPush (a push's step and JSON are already read by the
// manager); AddGetAward (the claim is kept in the activity's own record by the manager, and src counts the days itself);
// Initialize (nothing to make before the server's data); OnlyRefresh (src shows no keys of the public info for it).
using System;
using System.Collections.Generic;
using Dalnoro.Defined;
using Qingame.Sproto;

namespace Dalnoro.App.Activity
{
    // The hot-fix's patch of InitJson takes it as an ActivitySigninHandler.
    public class ActivityLoginDayHandler : ActivitySigninHandler
    {
        public override void Reset()
        {
        }

        public override void InitJson(ActivityInfo info, string json)
        {
            base.InitJson(info, json);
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
            return 232;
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
