/*
 * Keeps per-activity state for a login card-flip activity and applies the results of three
 * actions: flipping a card (param 1), claiming a chest (param 2) and moving to the next chest
 * (param 3). GetData creates the state lazily, and InitJson and InitGotJson fill it from server
 * json. JoinActivity sends the request, or with OfflineTest set, schedules TestCallBack to make a
 * local result. The server reply comes back through the JoinActivity override. Both paths update
 * the same data and raise OnReversCard, OnGetAward or OnNext.
 */
using Qingame.Sproto;
using Qingame.Utils;
using System;
using System.Collections.Generic;
using Dalnoro.Defined;

namespace Dalnoro.App.Activity
{
    public class ActivityLoginBlessData
    {
        public uint activityId;
        /// <summary>
        /// Set to 1 by GetData (100 in offline test) and later taken from activityInfo.step, with 0
        /// raised to 1.
        /// </summary>
        public uint signDay;
        public uint usedSign;
        /// <summary>
        /// Becomes true when usedSign, the flip count, reaches the rank of a type-2 child
        /// definition.
        /// </summary>
        public bool next;
        public uint step;
        /// <summary>
        /// Card indexes opened in the current round; cleared when the next chest starts.
        /// </summary>
        public List<uint> alreadyOpen = new List<uint>();
        public List<uint> alreadyGetSubId = new List<uint>();
        public ActivityInfo activityInfo;
    }

    public class ActivityLoginBlessHandler : BaseActivityHandler
    {
        /// <summary>
        /// When true, JoinActivity skips the server and TestCallBack produces the results.
        /// </summary>
        private static  bool OfflineTest = false;
        public Action OnNext;
        public Action<uint> OnReversCard;
        public Action OnGetAward;

        Dictionary<uint, ActivityLoginBlessData> dataDic = new Dictionary<uint, ActivityLoginBlessData>();
        void DispatchNext()
        {
            if (OnNext != null)
                OnNext();
        }
        void DispatchReversCard(uint cardIdx)
        {
            if (OnReversCard != null)
                OnReversCard(cardIdx);
        }
        void DispatchAward()
        {
            if (OnGetAward != null)
                OnGetAward();
        }
        /// <summary>
        /// Returns the cached entry or creates and caches one, so every call for the same id shares
        /// one object; the ActivityInfo lookup happens only on creation.
        /// </summary>
        public ActivityLoginBlessData GetData(uint activityId)
        {
            ActivityLoginBlessData data;
            if (dataDic.TryGetValue(activityId, out data))
                return data;

            data = new ActivityLoginBlessData();
            data.activityInfo = ActivityManager.GetActivityInfo(activityId);
            dataDic[activityId] = data;
            data.activityId = activityId;

            if (OfflineTest == true)
            {
                data.signDay = 100;
            }
            else
            {
                data.signDay = 1;
            }
            return data;
        }

        public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null)
        {
          
        }

      
        public override int GetNotifyType(ActivityDefinition info)
        {
            return 10087;
        }
        /// <summary>
        /// Strips the brackets and splits on commas, so "[3,5]" appends sub ids 3 and 5 to any
        /// already held.
        /// </summary>
        public override bool InitGotJson(ActivityInfo info, string gotJson)
        {
            var tabData = GetData(info.id);
            var results = gotJson.Replace("[", "").Replace("]", "").ToUintArray(',');

            if (results != null && results.Length != 0)
            {
                foreach (
                    var c in results
                )
                {
                    tabData.alreadyGetSubId.Add(c);
                }
            }

            return true;
        }
        public override void Initialize(ActivityInfo activityInfo)
        {
            var data = GetData(activityInfo.id);
            data.activityInfo = activityInfo;
        }
        /// <summary>
        /// Reads counters from the decoded json table; absent keys leave earlier values, and the
        /// int values are cast to uint.
        /// </summary>
        public override void InitJson(ActivityInfo info, string json)
        {
            var data = GetData(info.id);
            var table = JsonUtil.jsonDecode(json) as System.Collections.Hashtable;
            if (table != null)
            {
                data.signDay = (uint)data.activityInfo.step;
                if (data.signDay == 0)
                {
                    data.signDay = 1;
                }
                if (table["n"] != null)
                {
                    data.usedSign = (uint)((int)table["n"]);
                }
                
                if (table["cn"] != null)
                {
                    data.step = (uint)((int)table["cn"]);
                }
                

                if (table["card"] != null)
                {
                    var temp = (table["card"]) as System.Collections.ArrayList;
                    foreach (var item in temp)
                    {
                        data.alreadyOpen.Add((uint)((int)item));
                    }
                }

                // next is recomputed: true when the flip count equals a type-2 child's rank and is
                // above step. Example: ranks 5 and 10, n 5 and cn 0 give true.
                data.next = false;
                for (int i = 0; i < info.definition.childList.Count; i++)
                {
                    var def = (ActivityLoginBlessDefintion)info.definition.childList[i];
                    if (def.type == 2 && data.usedSign == def.rank && data.usedSign > data.step)
                    {
                        data.next = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Offline, it stores the arguments and schedules TestCallBack after 0.1 s, removing any
        /// pending call first so only the latest request runs. Online, it sends the request with
        /// param as an int.
        /// </summary>
        public void JoinActivity(uint activityId, uint subId, uint param)
        {
            if (OfflineTest == true)
            {
                testActivityIdTemp = activityId;
                subIdTemp = subId;
                paramTemp = param;
                Tick.RemoveTimeoutInvoke(TestCallBack);
                Tick.AddTimeoutInvoke(TestCallBack, 0.1f);
            }
            else
            {
                HotfixActivityManager.ReqJoinActivity(activityId, subId, (int)param);
            }
        }
        uint testActivityIdTemp;
        uint subIdTemp;
        uint paramTemp;
        /// <summary>
        /// Simulates the server for the stored request. It finds the next type-2 definition (rank
        /// at least usedSign when next is set, otherwise above it) and the child before it, when
        /// that child's index is above 1.
        /// </summary>
        public void TestCallBack()
        {
            var tabData = GetData(testActivityIdTemp);

            var childList = tabData.activityInfo.definition.childList;
            ActivityLoginBlessDefintion prvDef = null;
            ActivityLoginBlessDefintion nextDef = null;
            for (int i = 0; i < childList.Count; i++)
            {
                var def = childList[i] as ActivityLoginBlessDefintion;
                if (tabData.next == true)
                {
                    if (def.rank >= tabData.usedSign && def.type == 2)
                    {
                        nextDef = def;
                        if (i > 1)
                            prvDef = childList[i - 1] as ActivityLoginBlessDefintion;
                        break;
                    }
                }
                else
                {
                    if (def.rank > tabData.usedSign && def.type == 2)
                    {
                        nextDef = def;
                        if (i > 1)
                            prvDef = childList[i - 1] as ActivityLoginBlessDefintion;
                        break;
                    }
                }
            }
            if (paramTemp == 1)//翻牌 
            {
                // The card count is the rank gap to the previous child, or the full rank without
                // one; e.g. ranks 5 then 10 give 5 cards, indexes 0 to 4. Up to 1000 draws are
                // made, rejecting those whose cardIdx + 1 is already in alreadyOpen.
                uint cardIdx = 0;
                var v = 0;
                do
                {
                    v++;
                    int cardCount = 0;
                    if (prvDef != null)
                    {
                        cardCount = (int)(nextDef.rank - prvDef.rank);
                    }
                    else
                    {
                        cardCount = (int)nextDef.rank;
                    }
                    cardIdx = (uint)UnityEngine.Random.Range(0, cardCount);
                } while (tabData.alreadyOpen.Contains(cardIdx + 1) && v < 1000);
                int data = (int)cardIdx;
                // Same bookkeeping as the flip branch of the JoinActivity override.
                tabData.usedSign += 1;
                foreach (var item in tabData.activityInfo.definition.childList)
                {
                    var def = item as ActivityLoginBlessDefintion;
                    if (tabData.usedSign == def.rank && def.type == 2)
                    {
                        tabData.next = true;
                        break;
                    }
                }
                                                                                    

                
                tabData.alreadyOpen.Add((uint)data);
                DispatchReversCard((uint)data);
            }
            else if (paramTemp == 2)  //  领取宝箱 
            {
                uint id = subIdTemp;
                tabData.alreadyGetSubId.Add(id);
                DispatchAward();
            }
            else if (paramTemp == 3)//下一宝箱
            {
                tabData.next = false;
                tabData.alreadyOpen.Clear();
                DispatchNext();
            }
        }

        /// <summary>
        /// Applies a server result; for a flip, paramResult1 is the opened card index. Each branch
        /// updates data before raising its event, so handlers see the new state.
        /// </summary>
        public override void JoinActivity(SpRpcResult sp, ActivityInfo info, uint subId, int? param, int? param2, List<uint> joinResultList, int paramResult1, bool flag, object inside)
        {
            
            var data = GetData(info.id);
            if (param == 1)//翻牌     
            {
                // Counts the flip and sets next when the new count hits a type-2 rank.
                data.usedSign += 1;
                foreach (var item in data.activityInfo.definition.childList)
                {
                    var def = item as ActivityLoginBlessDefintion;
                    if (data.usedSign == def.rank && def.type == 2)
                    {
                        data.next = true;
                        break;
                    }
                }
                data.alreadyOpen.Add((uint)paramResult1);
                DispatchReversCard((uint)paramResult1);
            }
            else if (param == 2)//领取宝箱 
            {
                data.alreadyGetSubId.Add(subId);
                DispatchAward();
            }
            else if (param == 3)//下一宝箱
            {
                // Starting the next chest clears next and the cards opened in the finished round.
                data.next = false;
                data.alreadyOpen.Clear();
                DispatchNext();
            }
        }

        public override void OnActivityPush(ActivityInfo info, SpRpcResult obj)
        {

        }
        public override void OnLoginOut()
        {

        }
        public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
        {


        }
        /// <summary>
        /// Drops all cached activity state; later GetData calls rebuild entries from scratch.
        /// </summary>
        public override void Reset()
        {
            dataDic.Clear();
        }
    }
}
