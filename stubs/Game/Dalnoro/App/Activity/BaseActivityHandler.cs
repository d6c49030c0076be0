// Stand-in for the client's BaseActivityHandler: the base of every activity handler the activity manager drives.
using System;
using System.Collections.Generic;
using Dalnoro.Defined;
using Qingame.Sproto;

namespace Dalnoro.App.Activity
{
    public abstract class BaseActivityHandler
    {
        public bool isHotfix;

        public abstract void Reset();

        public abstract void InitJson(ActivityInfo info, string json);

        public abstract bool InitGotJson(ActivityInfo info, string gotJson);

        public abstract void JoinActivity(SpRpcResult sp, ActivityInfo info, uint subId, int? param, int? param2, List<uint> joinResultList, int paramResult1, bool flag, object inside);

        public abstract void OnActivityPush(ActivityInfo info, SpRpcResult obj);

        public abstract void AddGetAward(ActivityInfo info, uint subId, string param1 = null);

        public abstract int GetNotifyType(ActivityDefinition info);

        public abstract void Initialize(ActivityInfo activityInfo);

        public abstract void OnLoginOut();

        public abstract void OnlyRefresh(SpObject spobj, ActivityInfo info);
    }
}
