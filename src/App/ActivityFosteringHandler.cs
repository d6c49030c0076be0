/*
 * Keeps the prize-entry state of an accumulation activity for each activity and applies server
 * data to it. Initialize builds each activity's list once from its child definitions, links each
 * entry whose processType is 33 to the entries named in its para2, and, if the activity is open,
 * has processManager create quest processes for unfinished entries. InitJson applies the server
 * JSON: "sl" sets progress per subId and "fl" marks which subIds are claimed, while OnActivityPush
 * applies only "fl". SetTargetPro updates one entry's progress at runtime and raises
 * OnTargetUpdate and, when the award can be claimed, OnTargetReach. Reset drops all state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.Quest;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.App
{
    //堆积奖励
    public class ActivityFosteringHandler : BaseActivityHandler
    {
        /// <summary>
        /// 目标达成
        /// </summary>
        public Action<PilePrizeInfo> OnTargetReach;
        /// <summary>
        /// Raised by SetTargetPro each time an entry's CurrentStep actually changes, before any
        /// OnTargetReach for that same change.
        /// </summary>
        public Action<PilePrizeInfo> OnTargetUpdate;
        /// <summary>
        /// Raised at the end of every OnActivityPush call with a non-null info, whether or not the
        /// push carried any JSON.
        /// </summary>
        public Action<ActivityInfo> OnUpdatePush;
        /// <summary>
        /// 进程管理
        /// </summary>
        public FosteringProcessManager processManager = new FosteringProcessManager();
        /// <summary>
        /// Keyed by activity id. Each list holds the processType 33 entries first and all other
        /// entries after them. Initialize fills a key only once, and only Reset empties the map.
        /// </summary>
        public Dictionary<uint, List<PilePrizeInfo>> pilePrizeDict = new Dictionary<uint, List<PilePrizeInfo>>();

        /// <summary>
        /// Left empty: in this class, claim flags on entries change only through SetGetTimes.
        /// </summary>
        public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null)
        {
           
        }

        public override int GetNotifyType(ActivityDefinition info)
        {
            return 0;
        }
        /// <summary>
        /// 已领取信息
        /// </summary>
        public override bool InitGotJson(ActivityInfo info, string gotJson)
        {
          
            // Reports success without parsing anything, so OnActivityPush always goes on to
            // ActivityManager's got-JSON analysis.
            return true;
        }
        /// <summary>
        /// 设置领取次数
        /// </summary>
        public void SetGetTimes(ActivityInfo aInfo, List<uint> subList)
        {
            List<PilePrizeInfo> tmpInfoList;
            // An activity that was never initialized is left untouched.
            if (pilePrizeDict.TryGetValue(aInfo.id, out tmpInfoList))
            {
                for (int i = 0; i < tmpInfoList.Count; i++)
                {
                    PilePrizeInfo item = tmpInfoList[i];
                    // A null subList matches nothing, so every entry is reset to unclaimed. For
                    // example, subList {2} over entries with subIds 1, 2 and 3 leaves only 2
                    // claimed. Each call replaces the previous claim state rather than adding to
                    // it.
                    if (subList != null && subList.Contains(item.Definition.subId))
                    {
                        item.hasGetAward = true;
                    }
                    else
                    {
                        item.hasGetAward = false;
                    }
                }
            }
        }



        public override void Initialize(ActivityInfo activityInfo)
        {
            // In this case the activity gets no key in pilePrizeDict, so later lookups return an
            // empty list or null.
            if (activityInfo == null || activityInfo.definition.childList == null)
            { return; }
            // InitJson calls Initialize on every load, so this guard matters: a second call
            // neither rebuilds the list nor runs InitList again.
            if (!pilePrizeDict.ContainsKey(activityInfo.id))
            {
                List<PilePrizeInfo> infoList = new List<PilePrizeInfo>();
                List<PilePrizeInfo> totalInfoList = new List<PilePrizeInfo>();
                for (int i = 0; i < activityInfo.definition.childList.Count; i++)
                {
                    // Children of other definition types are skipped, and so are children whose
                    // def is null.
                    ActivityFosteringDefinition def = activityInfo.definition.childList[i] as ActivityFosteringDefinition;
                    if (def != null)
                    {
                        if (def.def != null)
                        {
                            PilePrizeInfo info = new PilePrizeInfo(activityInfo, def.def);
                            // Progress starts at zero. InitJson and SetTargetPro raise it later.
                            info.CurrentStep = 0;
                            int temp = info.Definition.processType;
                            // Entries with processType 33 are kept apart here so they can be
                            // linked to the entries they group.
                            if (33 == temp)
                            {
                                totalInfoList.Add(info);
                            }
                            else
                            {
                                infoList.Add(info);
                            }
                        }
                    }
                }

                for (int i = 0; i < totalInfoList.Count; i++)
                {
                    List<PilePrizeInfo> tmpList = new List<PilePrizeInfo>();
                    // para2 is split on commas into subIds. A null result leaves this group entry
                    // with an empty sub list.
                    uint[] childIdlist = totalInfoList[i].Definition.para2.ToUintArray(',');
                    if (childIdlist != null)
                    {
                        List<uint> totalPID = new List<uint>(childIdlist);
                        for (int j = 0; j < infoList.Count; j++)
                        {
                            PilePrizeInfo tmpNormalInfo = infoList[j];
                            // Members are picked only from entries whose processType is not 33, so
                            // one group never contains another. One entry may belong to several
                            // groups.
                            if (totalPID.IndexOf(tmpNormalInfo.subId) != -1)
                            {
                                tmpList.Add(infoList[j]);
                            }
                        }
                    }
                    // This is called even when nothing matched, so every group entry gets a list.
                    totalInfoList[i].SetSubList(tmpList);
                }
                // Group entries stay ahead of ordinary entries in the stored list.
                totalInfoList.AddRange(infoList);
                pilePrizeDict.Add(activityInfo.id, totalInfoList);
                // An activity that is not open yet still has its list stored, but no processes are
                // created for it. The ContainsKey guard then blocks later calls from creating
                // them.
                if (ActivityManager.GetActivityOpenState(activityInfo) == ActivityOpenState.NotOpen)
                {
                    return;
                }
                // Only entries that are not step-complete get processes, and at this point every
                // CurrentStep is still 0.
                processManager.InitList(activityInfo.id);
            } 
           
        }

        /// <summary>
        /// Matches entries on activity id and Definition.subId. An unchanged value raises nothing.
        /// A change raises OnTargetUpdate, then OnTargetReach if CanGetAward is true, so
        /// OnTargetReach can fire again on each later change while the entry stays claimable.
        /// </summary>
        public void SetTargetPro(uint id, uint subId, long pro)
        {
            List<PilePrizeInfo> tmpInfoList;
            if (pilePrizeDict.TryGetValue(id, out tmpInfoList))
            {
                for (int i = 0; i < tmpInfoList.Count; i++)
                {
                    PilePrizeInfo item = tmpInfoList[i];
                    if (item == null ||item.Id != id || item.Definition.subId != subId)
                    {
                        continue;
                    }
                    if (pro == item.CurrentStep)
                    {
                        continue;
                    }
                    item.CurrentStep = pro;
                    DispatchTargetUpdate(item);
                    if (item.CanGetAward)
                    {
                        DispatchTargetComplete(item);
                    }
                }
            }
        }

        public override void InitJson(ActivityInfo activityInfo, string json)
        {
            Hashtable ret = Qingame.Utils.JsonUtil.jsonDecode(json) as Hashtable;
            // This runs before the JSON is applied, so the entries exist even when the JSON is
            // null or not an object.
            Initialize(activityInfo);
            if (ret != null)
            {
                //sl	int	总充值进度
                if (ret["sl"] != null)
                {
                    Hashtable sl = ret["sl"] as Hashtable;
                    if (sl != null)
                    {
                        // Each key is a subId and each value is the progress for that subId.
                        foreach (DictionaryEntry kvp in sl)
                        {
                            //total 集合的child id
                            uint subId = Convert.ToUInt32(kvp.Key);
                            long step = Convert.ToInt64(kvp.Value);
                            // The result is never null. An unknown subId gives an empty list, and
                            // the lambda then does not run.
                            List<PilePrizeInfo> tmpInfoLsit = GetGroupInfoList(activityInfo.id, subId);
                            tmpInfoLsit.ForEach((PilePrizeInfo infoItem) =>
                            {
                                int type = infoItem.Definition.processType;
                                // A server value below the current step is not applied, except in
                                // two cases: it is always applied for types where isLessProcess
                                // holds, and for other types it is applied only when
                                // customerQuestType exists and does not list the type. For
                                // example, with CurrentStep 5, step 3, and an ordinary type listed
                                // in customerQuestType, the step stays 5. Equal or higher values
                                // always overwrite. Unlike SetTargetPro, no events are raised
                                // here.
                                if (step < infoItem.CurrentStep && !QuestProcessType.isLessProcess(type))
                                {
                                    if (ProjectDefined.GetInstance().customerQuestType != null)
                                    {
                                        if (ProjectDefined.GetInstance().customerQuestType.IndexOf(type) == -1)
                                        {
                                            infoItem.CurrentStep = step;
                                        }
                                    }               
                                }
                                else
                                {
                                    infoItem.CurrentStep = step;
                                }
                            });
                        }
                    }
                }
                // Claim flags are rewritten only when "fl" is present. An "fl" that is not a list
                // clears them all.
                if (ret["fl"] != null)
                {
                    ArrayList fl = ret["fl"] as ArrayList;
                    List<uint> subList = new List<uint>();
                    if (fl != null)
                    {
                        foreach (object item in fl)
                        {
                            uint gotSubId = Convert.ToUInt32(item);
                            subList.Add(gotSubId);
                        }
                    }
                    SetGetTimes(activityInfo, subList);
                }
            }
        }

        /// <summary>
        /// Returns a new list, possibly empty, of entries matched on Definition.subId. A missing
        /// activity gives an empty list.
        /// </summary>
        List<PilePrizeInfo> GetGroupInfoList(uint id, uint subId)
        {
            List<PilePrizeInfo> infoList = new List<PilePrizeInfo>();
            List<PilePrizeInfo> tmpInfoList;
            if (pilePrizeDict.TryGetValue(id, out tmpInfoList))
            {
                for (int i = 0; i < tmpInfoList.Count; i++)
                {
                    PilePrizeInfo item = tmpInfoList[i];
                    if (item.Id == id && item.Definition.subId == subId)
                    {
                        infoList.Add(item);
                    }
                }
            }
            return infoList;
        }
        /// <summary>
        /// 获取子活动的进度
        /// </summary>
        public PilePrizeInfo GetGroupInfo(uint id, uint subId)
        {
            List<PilePrizeInfo> tmpInfo = new List<PilePrizeInfo>();
            List<PilePrizeInfo> tmpInfoList;
            if (pilePrizeDict.TryGetValue(id, out tmpInfoList))
            {
                // Matches on PilePrizeInfo.subId rather than Definition.subId and returns the
                // first hit, or null if there is none.
                return tmpInfoList.Find((PilePrizeInfo p) => p.Id == id && p.subId == subId);
            }
            return null;

        }
        public override void JoinActivity(Qingame.Sproto.SpRpcResult sp, ActivityInfo info, uint subId, int? param = null, int? param2 = null, List<uint> joinResultList = null, int paramResult1 = -1, bool flag = false, object inside = null)
        {

        }
        public override void OnActivityPush(ActivityInfo info, Qingame.Sproto.SpRpcResult obj)
        {
            if (info == null)
            { return; }
            if (obj.Data["GotJson"] != null)
            {
                string gotJson = obj.Data["GotJson"].AsString();
                // Stored claims are dropped before the new got JSON is passed to ActivityManager.
                info.getAwardDict.Clear();
                if (InitGotJson(info, gotJson))
                {
                    ActivityManager.AnalysisActivityGotJsonBytype(info.definition.type, info, gotJson);
                }
            }
            if (obj.Data["Json"] != null)
            {
                // Only "fl" is read from a push. Progress values under "sl" are not applied here.
                Hashtable ret = Qingame.Utils.JsonUtil.jsonDecode(obj.Data["Json"].AsString()) as Hashtable;
                if (ret != null)
                {
                    if (ret["fl"] != null)
                    {
                        ArrayList fl = ret["fl"] as ArrayList;
                        List<uint> subList = new List<uint>();
                        for (int i = 0; fl != null && i < fl.Count; i++)
                        {
                            uint subId = Convert.ToUInt32(fl[i]);
                            subList.Add(subId);
                        }
                        SetGetTimes(info, subList);
                    }
                }
            }
            // Listeners are notified even when the push carried neither field.
            DispatchUpdatePush(info);
        }
        public override void OnLoginOut()
        {

        }
        public override void OnlyRefresh(Qingame.Sproto.SpObject spobj, ActivityInfo info)
        {

        }
        public override void Reset()
        {
            pilePrizeDict.Clear();
            // Re-registers the manager's OnTargetReach handler and destroys its processes. The
            // entries and their processes return only when Initialize runs again for each
            // activity.
            processManager.Initialize();
        }

        /// <summary>
        /// Returns the activity's entries whose IsStepComplete is false, in stored order. An
        /// unknown id gives an empty list.
        /// </summary>
        public List<PilePrizeInfo> GetNeedProcessList(uint id)
        {
            List<PilePrizeInfo> tmpInfoList = new List<PilePrizeInfo>();
            if (!pilePrizeDict.TryGetValue(id, out tmpInfoList) || tmpInfoList == null)
            {
                return new List<PilePrizeInfo>();
            }
            return tmpInfoList.FindAll(FilterNeedProcessList);
        }

        bool FilterNeedProcessList(PilePrizeInfo info)
        {
            return !info.IsStepComplete;
        }
        void DispatchTargetComplete(PilePrizeInfo info)
        {
            if (OnTargetReach != null)
            {
                OnTargetReach(info);
            }
        }
        void DispatchTargetUpdate(PilePrizeInfo info)
        {
            if (OnTargetUpdate != null)
            {
                OnTargetUpdate(info);
            }
        }

        void DispatchUpdatePush(ActivityInfo info)
        {
            if (OnUpdatePush != null)
            {
                OnUpdatePush(info);
            }
        }
    }
}
