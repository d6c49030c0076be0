/*
 * Keeps one turntable state per activity id and updates it from server JSON and from join replies.
 * GetData creates each entry lazily, so callers never get null. InitJson loads the chosen ids and
 * last join time, and InitGotJson loads ids already taken. ReqSelectAward caches the chosen ids
 * and sends a join request with parameter 1. ReqDraw sends parameter 2. JoinActivity handles both
 * replies, changes the state, and then raises OnChooseItem or OnDrawItem before OnJoinActivity. A
 * select reply copies chooseSubIdTemp, so ReqSelectAward must run before that reply arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Qingame.Sproto;
using UnityEngine;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.Utils;
using Dalnoro.App.TimeDate;
using Qingame.Utils;

namespace Dalnoro.App.Activity
{
    public class ActivitySelectTurntableHandler : BaseActivityHandler
    {
       
        
        /// <summary>
        /// 上次抽到奖励的itemid，这样UI就不用去遍历list了
        /// </summary>
        public uint LastDrawSubId = 0;


        /// <summary>
        /// Raised at the end of every JoinActivity with the activity, sub id, request parameter and
        /// result parameter.
        /// </summary>
        public Action<ActivityInfo, uint, int, int> OnJoinActivity;

        /// <summary>
        /// 抽奖请求结果回来 params:activityid,drawResult
        /// </summary>
        public Action<uint, List<uint>> OnDrawItem;

        /// <summary>
        /// 选中奖励成功, params:activityid,chooseSubId
        /// </summary>
        public Action<uint, List<uint>> OnChooseItem;
        
        
        private void DispatchJoinActivity(ActivityInfo info, uint subId, int ReqParm1, int resultParm1)
        {
            if (null != OnJoinActivity)
            {
                OnJoinActivity(info,subId,ReqParm1, resultParm1);
            }
        }

        public override void Reset()
        {
            // chooseSubIdTemp is left as is; ReqSelectAward clears it before each use.
            LastDrawSubId = 0;
            _activityDataDic.Clear();
        }

        
        public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null)
        {
            
        }

        /// <summary>
        /// 获得一个活动数据可以转几次（四组奖励的总和）
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public int GetAllNodeCount(ActivityInfo info)
        {
            if (info != null)
            {
                // groupNum is added only when the group differs from the previous child, so
                // children must be ordered by group; for example, groups 1,1,2,3 with groupNum
                // 1,1,2,1 give 1+2+1=4.
                uint groupTemp = (uint)0;
                int allCount = 0;
                for (int i = 0; i < info.definition.childList.Count; i++)
                {
                    ActivitySelectTurntableDefintion definition =
                        info.definition.childList[i] as ActivitySelectTurntableDefintion;
                    if (definition.group != groupTemp)
                    {
                        groupTemp = definition.group;
                        allCount += (int) definition.groupNum;
                    }
                }

                return allCount;
            }

            return 0;
        }

       

        public override int GetNotifyType(ActivityDefinition info)
        {
            // Fixed notify type for this activity kind.
            return 9;
        }


        /// <summary>
        /// Lazily creates and stores the entry keyed by info.id, so repeated calls return the same
        /// object.
        /// </summary>
        public ActivitySelectTurntableData GetData(ActivityInfo info)
        {
            ActivitySelectTurntableData data;
            if (_activityDataDic.TryGetValue(info.id, out data))
            {
                return data;
            }

            data = new ActivitySelectTurntableData();
            data.info = info;
            _activityDataDic.Add(info.id, data);
            return data;
        }
        
        public override void InitJson(ActivityInfo info, string json)
        {
            Debug.Log("-1-InitJson:"+json);
            ActivitySelectTurntableData data = GetData(info);
            Hashtable hash = Qingame.Utils.JsonUtil.jsonDecode(json) as Hashtable;
            // "l" holds the chosen sub ids and replaces the current list; "ft" is a server
            // timestamp for the last join. A missing key keeps the old value.
            if (hash["l"] != null)
            {
                ArrayList chooseList = hash["l"] as ArrayList;
                if (chooseList != null)
                {
                    data.chooseSubId = new List<uint>();
                    foreach (var temp in chooseList)
                    {
                        data.chooseSubId.Add(Convert.ToUInt32(temp));
                    }
                }
            }
            if (hash["ft"] != null)
            {
                DateTime t = App.TimeDate.TimeUtil.ToServerLocalDateTime(Convert.ToInt64(hash["ft"]));
                data.lastJoinTime = t;
            }
        }

        public bool IsFirstFree(ActivityInfo info)
        {
            // Free only when the last join is at or before today's server-local start; a never-set
            // MinValue gives true.
            if (GetData(info).lastJoinTime > TimeManager.serverLocalTodayStart)
            {
                return false;
            }
            return true;
        }

        public override bool InitGotJson(ActivityInfo info, string gotJson)
        {
            ActivitySelectTurntableData data = GetData(info);
            Debug.Log("-1-InitGotJson:"+gotJson);
            Hashtable hash = Qingame.Utils.JsonUtil.jsonDecode(gotJson) as Hashtable;
            if (hash != null)
            {
                // Keys are the sub ids already taken; each key matching a child outside group 3 is
                // appended with no duplicate check, once per matching child.
                foreach (DictionaryEntry entry in hash)
                {
                    uint subId = Convert.ToUInt32(entry.Key);
                    for (int i = 0; i < info.definition.childList.Count; i++)
                    {
                        var definition = info.definition.childList[i];
                        if (definition.subId == Convert.ToUInt32(subId) &&
                            (definition as ActivitySelectTurntableDefintion).group != 3)
                        {
                            data.haveGetedGroup1.Add(Convert.ToUInt32(subId));
                        }
                    }
                }
            }

            return true;
        }

        public override void Initialize(ActivityInfo activityInfo)
        {
            // Only makes sure a state entry exists for the activity.
            var data = GetData(activityInfo);
            
        }
        public override void JoinActivity(SpRpcResult sp, ActivityInfo info, uint subId, int? param,int? param2, List<uint> joinResultList, int paramResult1, bool flag, object inside)
        {
            if (param != null)
            {
                Debug.Log("-1-parm:"+param);
            }

            if (param2 != null)
            {
                Debug.Log("-1-param2:"+param2);
            }

            Debug.Log("-1--JoinResultList:"+(joinResultList==null));
            LogUtil.TransformNetMesage(sp.Data, "轮盘活动");
            // param 1 is the choose request. The server echo carries no list, so the ids cached by
            // ReqSelectAward are used. The activity data gets its own copy of the list.
            if (param != null && param == 1)
            {
                GetData(info).chooseSubId = new List<uint>(chooseSubIdTemp);
                if(null!=OnChooseItem)OnChooseItem.Invoke(info.id, GetData(info).chooseSubId);
            }

            if (param != null && param == 2)
            {
                bool lastGroupIsFree = false;
                // Recording now as the join time makes IsFirstFree false until the next
                // server-local day.
                if (param2 != null&&param2==1)//是否是免费版（1是免费）
                {
                    GetData(info).lastJoinTime = TimeManager.GetServerLocalDateTime();
                }
                // Each result id is matched to the first child with that sub id. step grows once
                // per matched result, and LastDrawSubId ends as the last matched id; for example,
                // results 5,9 leave it at 9.
                foreach (uint value in joinResultList)
                {
                    foreach (var temp in info.definition.childList)
                    {
                        ActivitySelectTurntableDefintion definition = temp as
                            ActivitySelectTurntableDefintion;
                        if (definition != null &&
                            definition.subId == value)
                        {
                            info.step++;
                            LastDrawSubId = definition.subId;
                            if (definition.group == 2)
                            {
                                //放到已拿成功中
                                ActivitySelectTurntableData group2Data = GetData(info);
                                // Group 2 ids are kept once each, even if drawn again.
                                if (!group2Data.haveGetedGroup1.Contains(definition.subId))
                                {
                                    group2Data.haveGetedGroup1.Add(definition.subId);
                                }
                            }

                            if (definition.group == 1)
                            {
                               
                                // A group 1 result marks the end of a round; it triggers the reset
                                // below.
                                lastGroupIsFree = true;
                            }

                            break;
                        }
                    }
                }

                // When any group 1 item was drawn, both the taken ids and the chosen ids are
                // emptied, starting a new selection.
                if (lastGroupIsFree)
                {
                    ActivitySelectTurntableData group2Data = GetData(info);
                    group2Data.haveGetedGroup1.Clear();
                    group2Data.chooseSubId.Clear();
                }

                if (null!=OnDrawItem) OnDrawItem.Invoke(info.id, joinResultList);
            }

            // Runs for every reply after the parameter-specific events above.
            DispatchJoinActivity(info,subId,param.Value, paramResult1);
        }

        public void ReqSelectAward(ActivityInfo activityInfo, List<uint> chooseSubId)
        {
            // Cached so the parameter 1 reply can store what was requested.
            chooseSubIdTemp.Clear();
            chooseSubIdTemp.AddRange(chooseSubId);
            List<uint> request = chooseSubId;
            uint[] temp = new uint[request.Count];
            for (int i = 0; i < request.Count; i++)
            {
                temp[i] = request[i];
            } 
            // The ids go as a JSON array in the select request, parameter 1.
            HotfixActivityManager.ReqJoinActivity(activityInfo.id,0,1,null, Qingame.Utils.JsonUtil.jsonEncode(temp));
        }

        public void ReqDraw(ActivityInfo activityInfo, int count)
        {
            // Draw request, parameter 2, with the draw count as the extra value.
            HotfixActivityManager.ReqJoinActivity(activityInfo.id,0,2,count);
        }

        public override void OnActivityPush(ActivityInfo info, SpRpcResult obj)
        {
           
        }

        public override void OnLoginOut()
        {
            // Logging out drops all per-activity state through Reset.
            Reset();
        }

        public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
        {
            
        }
        
        /// <summary>
        /// Per-activity turntable state keyed by activity id; filled only through GetData.
        /// </summary>
        public Dictionary<uint, ActivitySelectTurntableData> _activityDataDic =
            new Dictionary<uint, ActivitySelectTurntableData>();

        /// <summary>
        /// Ids from the most recent select request, held until its reply.
        /// </summary>
        public List<uint> chooseSubIdTemp = new List<uint>();
    }
}
