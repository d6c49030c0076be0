// Stand-in for the client's ActivityRouletteHandler: the handler of the roulette activity.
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
        }

        public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null)
        {
        }

        public override int GetNotifyType(ActivityDefinition info)
        {
            return 0;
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
