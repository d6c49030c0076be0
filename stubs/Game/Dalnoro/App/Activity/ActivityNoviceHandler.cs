// Stand-in for the client's activity handler ActivityNoviceHandler: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.Defined;
using Qingame.Sproto;

namespace Dalnoro.App.Activity
{
    public class ActivityNoviceHandler : BaseActivityHandler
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

        public virtual bool IsRedPoint(ActivityInfo info, int type = 0, int day = 0)
        {
            return false;
        }

        public static bool IsRedPoint(uint id, int subType)
        {
            return false;
        }

        public Dictionary<uint, List<NoviceInfo>> noviceDict = new Dictionary<uint, List<NoviceInfo>>();

        public Action<NoviceInfo> OnGetReach;
        public Action<NoviceInfo> OnTargetReach;
        public Action<NoviceInfo> OnTargetUpdate;

        public List<NoviceInfo> GetListByDay(ActivityInfo info)
        {
            List<NoviceInfo> list;
            if (info == null || !noviceDict.TryGetValue(info.id, out list))
            {
                return new List<NoviceInfo>();
            }
            return list;
        }

        // The score of a novice activity is its step.
        public uint GetScore(uint id)
        {
            ActivityInfo info = ActivityManager.GetActivityInfo(id);
            return info == null ? 0 : (uint)info.step;
        }

        public bool IsGetAward(uint id, uint subId)
        {
            ActivityInfo info = ActivityManager.GetActivityInfo(id);
            return info != null && info.getAwardDict.ContainsKey(subId);
        }
    }
}
