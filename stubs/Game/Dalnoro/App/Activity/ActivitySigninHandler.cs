// Stand-in for the client's activity handler ActivitySigninHandler: kept to what the hot-fix uses.
// The client's notify type for it appears nowhere in src: the stand-in gives it 19011.
// Left empty: Reset, OnLoginOut (no state of its own: the days signed are the activity's step and record); InitJson (src shows no
// JSON keys of the client's for it; src's patch reads its own "at" after it); JoinActivity (no src job reads what it does: a
// sign-in goes through the award request); OnActivityPush (a push's step and JSON are already read by the manager); AddGetAward
// (the claim is kept in the activity's own record by the manager); Initialize (nothing to make before the server's data);
// OnlyRefresh (src shows no keys of the public info for it).
using System;
using System.Collections.Generic;
using Dalnoro.Defined;
using Qingame.Sproto;

namespace Dalnoro.App.Activity
{
    public class ActivitySigninHandler : BaseActivityHandler
    {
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
            return 19011;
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
