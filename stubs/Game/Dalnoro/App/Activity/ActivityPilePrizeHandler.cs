// Stand-in for the client's ActivityPilePrizeHandler: the cumulative-prize activities' tiers, their progress and claims.
// Its notify type 10069 is the one src gives the cumulative prize (GetLocalHotfixNotifyType,
// ActivityPilePrizeSolitaryNotifyHandler).
// Left empty: InitJson (src shows no JSON keys for it: the progress is the activity's step); JoinActivity (no src job reads what
// it does: a claim goes through the award request); OnlyRefresh (src shows no keys of the public info for it).
using System;
using System.Collections.Generic;
using Dalnoro.Defined;
using Qingame.Sproto;

namespace Dalnoro.App.Activity
{
    public class ActivityPilePrizeHandler : BaseActivityHandler
    {
        public Dictionary<uint, List<PilePrizeInfo>> pilePrizeDict = new Dictionary<uint, List<PilePrizeInfo>>();

        public Action<PilePrizeInfo> OnTargetReach;
        public Action<PilePrizeInfo> OnTargetUpdate;

        public virtual List<PilePrizeInfo> GetListById(ActivityInfo activityInfo)
        {
            if (activityInfo == null)
            {
                return new List<PilePrizeInfo>();
            }
            List<PilePrizeInfo> list;
            if (!pilePrizeDict.TryGetValue(activityInfo.id, out list))
            {
                Initialize(activityInfo);
                list = pilePrizeDict[activityInfo.id];
            }
            return list;
        }

        public virtual void SetTargetPro(uint id, uint subId, long pro)
        {
            List<PilePrizeInfo> list = GetListById(ActivityManager.GetActivityInfo(id));
            foreach (PilePrizeInfo info in list)
            {
                if (subId != 0 && info.subId != subId)
                {
                    continue;
                }
                bool wasComplete = info.IsStepComplete;
                info.CurrentStep = pro;
                OnTargetUpdate?.Invoke(info);
                if (!wasComplete && info.IsStepComplete)
                {
                    OnTargetReach?.Invoke(info);
                }
            }
        }

        public void GetActivityStep(PilePrizeInfo info, ref long step, ref long max)
        {
            if (info == null)
            {
                return;
            }
            step = info.CurrentStep;
            max = info.needStep;
        }

        // The tiers of the activity not yet reached.
        public List<PilePrizeInfo> GetNeedProcessList(uint id)
        {
            return GetListById(ActivityManager.GetActivityInfo(id)).FindAll(p => !p.IsStepComplete);
        }

        public override void Reset()
        {
            pilePrizeDict.Clear();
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
            SetTargetPro(info.id, 0, info.step);
        }

        public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null)
        {
            foreach (PilePrizeInfo pile in GetListById(info))
            {
                if (pile.subId == subId)
                {
                    pile.getTimes++;
                    pile.hasGetAward = true;
                    OnTargetUpdate?.Invoke(pile);
                }
            }
        }

        public override int GetNotifyType(ActivityDefinition info)
        {
            return 10069;
        }

        // The activity's tiers, made anew from its definition and what the server sent (its step, its claims); src's
        // GetListById reads them from pilePrizeDict after calling this.
        public override void Initialize(ActivityInfo activityInfo)
        {
            List<PilePrizeInfo> list = new List<PilePrizeInfo>();
            foreach (BaseChildActivityDefinition child in activityInfo.definition.childList)
            {
                ActivityPilePrizeDefinition def = child as ActivityPilePrizeDefinition;
                if (def == null)
                {
                    continue;
                }
                PilePrizeInfo info = new PilePrizeInfo(activityInfo, def);
                int times;
                activityInfo.getAwardDict.TryGetValue(def.subId, out times);
                info.getTimes = times;
                info.hasGetAward = times > 0;
                list.Add(info);
            }
            pilePrizeDict[activityInfo.id] = list;
        }

        public override void OnLoginOut()
        {
            Reset();
        }

        public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
        {
        }
    }
}
