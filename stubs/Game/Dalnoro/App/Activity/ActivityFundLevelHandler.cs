// Stand-in for the client's activity handler ActivityFundLevelHandler: kept to what the hot-fix uses.
// Its notify type 10030 is the one src gives the level fund (GetLocalHotfixNotifyType, ActivityFundLevelNotifyHandler).
// Left empty: Reset, InitJson, IsJoin, IsSubFinish (src's patches replace them whole); OnLoginOut (no state of its own: the
// fund's data is src's, in hotfixExtendedDict); JoinActivity (no src job reads what it does: the fund's join comes back in its
// JSON); OnActivityPush (a push's step and JSON are already read by the manager); AddGetAward (src's patch of the manager's award
// result records the fund's claims); Initialize (nothing to make before the server's data); OnlyRefresh (src shows no keys of the
// public info for it).
using System;
using System.Collections.Generic;
using Dalnoro.Defined;
using Qingame.Sproto;

namespace Dalnoro.App.Activity
{
    public class ActivityFundLevelHandler : BaseActivityHandler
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
            return 10030;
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

        public virtual bool IsJoin(ActivityInfo info)
        {
            return false;
        }

        public virtual bool IsSubFinish(uint subId)
        {
            return false;
        }

        public Dictionary<string, object> hotfixExtendedDict = new Dictionary<string, object>();
    }
}
