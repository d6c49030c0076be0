// Stand-in for the client's ActivityRouletteHandler: the handler of the roulette activity.
// Its notify type 10129 is the one src registers the roulette red-dot handler under (ActivityRouletteNewNotifyHandler).
// A push tells the roulette's listeners that its time may have changed. Left empty: Reset, OnLoginOut (no state of its own: the
// draws are the activity's own record); InitJson (src shows no JSON keys for it); JoinActivity (src shows no keys of the draw's
// answer); AddGetAward (the claim is kept in the activity's own record by the manager); Initialize (nothing to make before the
// server's data); OnlyRefresh (src shows no keys of the public info for it).
using System;
using System.Collections.Generic;
using Dalnoro.Defined;
using Qingame.Sproto;

namespace Dalnoro.App.Activity
{
    public class ActivityRouletteHandler : BaseActivityHandler
    {
        public event Action OnTimeEvent;

        public int GetLeftTimes(ActivityInfo info, ActivityRouletteDefinition def)
        {
            bool haveLimit;
            return ActivityManager.GetAwardLeftTimes(info, def, out haveLimit);
        }

        public void DispatchTimeEvent()
        {
            OnTimeEvent?.Invoke();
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
            DispatchTimeEvent();
        }

        public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null)
        {
        }

        public override int GetNotifyType(ActivityDefinition info)
        {
            return 10129;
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
