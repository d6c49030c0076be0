// Stand-in for the client's activity handler ActivityNoviceHandler: kept to what the hot-fix uses; one NoviceInfo per reward
// row of each novice activity, made at Initialize: a reward can be taken once its day is reached (the activity's step) and it
// was not taken yet.
// The notify type 10006 is the one src registers the novice red-dot handler under (ActivityNoviceSubNotifyHandler).
// Left empty: InitJson, OnlyRefresh (src shows no JSON keys or fields of the novice data); JoinActivity (no src job reads what
// it does for novice: the step comes in the activity's own fields);
// IsRedPoint (both: src's patches replace them whole).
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
            noviceDict.Clear();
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

        // A pushed step may reach more days: their rewards not taken yet can be taken now.
        public override void OnActivityPush(ActivityInfo info, SpRpcResult obj)
        {
            foreach (NoviceInfo novice in GetListByDay(info))
            {
                if (!novice.hasGetAward && !novice.CanGetAward && novice.Definition.day <= info.step)
                {
                    novice.CanGetAward = true;
                    OnTargetReach?.Invoke(novice);
                }
            }
        }

        public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null)
        {
            foreach (NoviceInfo novice in GetListByDay(info))
            {
                if (novice.Definition.subId == subId)
                {
                    novice.hasGetAward = true;
                    novice.CanGetAward = false;
                    OnGetReach?.Invoke(novice);
                }
            }
        }

        public override int GetNotifyType(ActivityDefinition info)
        {
            return 10006;
        }

        public override void Initialize(ActivityInfo activityInfo)
        {
            List<NoviceInfo> list = new List<NoviceInfo>();
            foreach (BaseChildActivityDefinition child in activityInfo.definition.childList)
            {
                ActivityNoviceDefinition def = child as ActivityNoviceDefinition;
                if (def == null)
                {
                    continue;
                }
                NoviceInfo novice = new NoviceInfo { Definition = def, activityInfo = activityInfo };
                novice.hasGetAward = activityInfo.getAwardDict.ContainsKey(def.subId);
                novice.CanGetAward = !novice.hasGetAward && def.day <= activityInfo.step;
                list.Add(novice);
            }
            noviceDict[activityInfo.id] = list;
        }

        public override void OnLoginOut()
        {
            Reset();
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
