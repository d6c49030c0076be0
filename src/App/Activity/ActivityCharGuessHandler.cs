/*
 * Keeps client-side state for a character-guessing activity, one entry per activity id, holding
 * pay, liveness, the player's own picks, the revealed picks and the answer indices for today and
 * the previous day. Server JSON fills this state through InitJson, both at login and on pushes,
 * and public-info replies fill the answer indices. Local pay events, quest award returns and the
 * zero-hour reset also update it. Reset is the only place that subscribes those three listeners,
 * and OnLoginOut clears the data and unsubscribes them. Picks are 0-based on the client and
 * 1-based in every server message, and GetChance and GetAllChance count the picks earned from
 * liveness and pay.
 */
using Qingame;
using Qingame.Sproto;
using Qingame.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using Dalnoro.App.Item;
using Dalnoro.App.Property;
using Dalnoro.App.Quest;
using Dalnoro.App.Report;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Debug = UnityEngine.Debug;

namespace Dalnoro.App.Activity
{
    public class ActivityCharGuessHandler : BaseActivityHandler
    {
        public System.Action<ActivityInfo> OnReqChoose;
        public System.Action<ActivityInfo> OnReqGetChar;

        public System.Action<ActivityInfo> OnPayUpdate;
        public System.Action<ActivityInfo> OnLivenessUpdate;

        public System.Action<ActivityInfo> OnAwardShow;

        /// <summary>
        /// Holds the picks from the latest ReqChoose as 0-based indices until JoinActivity appends
        /// them to selfChooseId. It stores the caller's list itself, and a second ReqChoose before
        /// the reply replaces it.
        /// </summary>
        public List<int> chooseTemp;

        /// <summary>
        /// Keyed by activity id. Entries are created lazily by GetOrAddData.
        /// </summary>
        public Dictionary<uint, ActivityCharGuessData> dic = new Dictionary<uint, ActivityCharGuessData>();


        /// <summary>
        /// Returns the entry for id, creating and storing an empty one on first use, so the result
        /// is never null.
        /// </summary>
        public ActivityCharGuessData GetOrAddData(uint id)
        {
            ActivityCharGuessData data;
            if (!dic.TryGetValue(id, out data))
            {
                data = new ActivityCharGuessData();
                data.id = id;
                dic.Add(id, data);
            }
            return data;
        }

        /// <summary>
        /// Unlike GetOrAddData, this returns null for an unknown id. JoinActivity, GetChance and
        /// GetAllChance use the result directly, so Initialize or InitJson has to have created the
        /// entry first.
        /// </summary>
        public ActivityCharGuessData GetData(uint id)
        {
            ActivityCharGuessData data;
            dic.TryGetValue(id, out data);
            return data;
        }

        public override void OnLoginOut()
        {
            dic.Clear();
            // These removals undo the three subscriptions that Reset adds.
            TimeManager.RemoveTimeResetListener(OnTimeReset);
            ActivityManager.OnPayAmountEvent -= OnPayAmount;
            QuestManager.OnQuestAwardBack -= QuestManager_OnQuestAwardBack;
        }

        public override void Reset()
        {
            dic.Clear();
            // Each handler is removed before it is added again, so repeated Reset calls leave
            // exactly one subscription per event.
            TimeManager.RemoveTimeResetListener(OnTimeReset);
            TimeManager.AddTimeResetListener(OnTimeReset);
            ActivityManager.OnPayAmountEvent -= OnPayAmount;
            ActivityManager.OnPayAmountEvent += OnPayAmount;

            QuestManager.OnQuestAwardBack -= QuestManager_OnQuestAwardBack;
            QuestManager.OnQuestAwardBack += QuestManager_OnQuestAwardBack;
        }

        public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null)
        {
            

        }

        public override int GetNotifyType(ActivityDefinition info)
        {
            return 10124;
        }

        public override bool InitGotJson(ActivityInfo info, string gotJson)
        {
            // The got-JSON string is not read here. This only makes sure an entry exists for the
            // activity.
            GetOrAddData(info.id);
            return false;
        }

        public override void Initialize(ActivityInfo activityInfo)
        {
            GetOrAddData(activityInfo.id);
            // Asks the server for the activity's public info through
            // HotfixActivityManager.ReqPublicInfo.
            ReqGetChar(activityInfo);
        }

        public override void InitJson(ActivityInfo info, string json)
        {
            var data = GetOrAddData(info.id);
            Debug.Log("猜字活动" + json);

            Hashtable result = JsonUtil.jsonDecode(json) as Hashtable;
            // When "lt" converts to a server-local time earlier than the start of today, the
            // payload belongs to a previous day. The method then returns before touching pay,
            // liveness or either pick list, so the values cleared by the zero-hour reset stay in
            // place.
            if (result["lt"] != null)
            {
                DateTime date = TimeUtil.ToServerLocalDateTime(Convert.ToInt64(result["lt"]));
                if (TimeManager.serverLocalTodayStart > date)
                {
                    return;
                }
            }

            if (result["d"] != null)
            {
                data.pay = Convert.ToInt32(result["d"]);
            }

            if (result["l"] != null)
            {
                data.Liveness = Convert.ToInt32(result["l"]);
            }

            // Both pick lists are replaced rather than merged, so a payload that passes the date
            // check but lacks "z" leaves selfChooseId empty. Server values are 1-based, so "z"
            // [1,3] becomes [0,2].
            data.selfChooseId = new List<int>();
            if (result["z"] != null)
            {
                var arr = result["z"] as ArrayList;
                if (arr != null)
                {
                    foreach (var item in arr)
                    {
                        Debug.Log("猜字活动解析自己猜字" + item?.ToString());
                        data.selfChooseId.Add(Convert.ToInt32(item)-1);
                    }
                }
            }

            data.realChooseId = new List<int>();
            if (result["zz"] != null)
            {
                var arr = result["zz"] as ArrayList;
                if (arr != null)
                {
                    foreach (var item in arr)
                    {
                        Debug.Log("猜字活动解析自己猜字2" + item?.ToString());
                        data.realChooseId.Add(Convert.ToInt32(item)-1);
                    }
                }
            }
        }


        /// <summary>
        /// Runs once the server has accepted the choice request. It appends the picks cached by
        /// ReqChoose, then notifies listeners through OnReqChoose.
        /// </summary>
        public override void JoinActivity(SpRpcResult sp, ActivityInfo info, uint subId, int? param, int? param2, List<uint> joinResultList, int paramResult1, bool flag, object inside)
        {
            GetData(info.id).selfChooseId.AddRange(chooseTemp);
            OnReqChoose?.Invoke(info);

        }


        /// <summary>
        /// Step1 selects which index Step2 fills: 1 sets todaySubId and 2 sets lastSubId. Step2 is
        /// 1-based, so a value of 3 is stored as 2. OnReqGetChar fires whenever Step1 is present
        /// and info is non-null, including for other Step1 values.
        /// </summary>
        public void GetActivityPublicInfoSuccess(SpObject resultObj, ActivityInfo info)
        {
            if (resultObj["Step1"] != null && info != null)
            {
                var data = GetData(info.id);
                uint type = resultObj["Step1"].AsUint();
                if (type == 1)
                {
                    if (resultObj["Step2"] != null)
                    {
                        var idx = (int)(resultObj["Step2"].AsInt() - 1);
                        data.todaySubId = idx;
                    }
                }else if (type == 2)
                {
                    if (resultObj["Step2"] != null)
                    {
                        var idx = (int)(resultObj["Step2"].AsInt() - 1);
                        data.lastSubId = idx;
                    }
                }
                OnReqGetChar?.Invoke(info);
            }
        }

        /// <summary>
        /// 获取活动自定义信息回调
        /// </summary>
        public static event Action<List<uint>> OnGetActivityPublicInfo;
        static void DispatchOnGetActivityPublicInfo(List<uint> activityIdList)
        {
            if (OnGetActivityPublicInfo != null)
            {
                OnGetActivityPublicInfo(activityIdList);
            }
        }
        /// <summary>
        /// Pushed JSON is parsed by the same InitJson rules, date check included, and OnAwardShow
        /// is raised afterwards.
        /// </summary>
        public override void OnActivityPush(ActivityInfo info, SpRpcResult obj)
        {
            if (obj.Data["Json"] != null)
            {
                string json = obj.Data["Json"].AsString();
                InitJson(info, json);
                OnAwardShow?.Invoke(info);

            }
        }

        private void QuestManager_OnQuestAwardBack(List<QuestInfo> obj)
        {
            int livenessBefore = QuestManager.liveness;
            foreach (QuestInfo item in obj)
            {
                if (item.Definition.showTag == AchieveShowType.Task)
                {
                    livenessBefore -= item.Definition.liveness;
                }
            }

            DateTime ser_time = TimeManager.GetServerLocalDateTime();
            foreach (var item in dic.Values)
            {
                var info = ActivityManager.GetActivityInfo(item.id);
                if (info != null)
                {
                    if (info.definition.childList != null && info.definition.childList.Count > 0)
                    {
                        var charDef = info.definition.childList[0] as ActivityCharGuessDefinition;
                        // Task-tagged quests from the award list add their liveness to every
                        // tracked activity, but only while the server hour is before showAwardTime
                        // of the first child definition. For example, with showAwardTime 20 at
                        // 19:30, quests worth 10 and 20 add 30 and raise OnLivenessUpdate, and
                        // from 20:00 on nothing is added.
                        if (ser_time.Hour < charDef.showAwardTime)
                        {
                            foreach (var q in obj)
                            {
                                if (q.Definition.showTag == AchieveShowType.Task)
                                {
                                    item.Liveness = item.Liveness + q.Definition.liveness;
                                }
                            }
                            OnLivenessUpdate?.Invoke(info);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// At the zero-hour reset today's answer becomes yesterday's, -1 marks no answer yet, and
        /// pay, liveness and picks start over.
        /// </summary>
        void OnTimeReset(TimeResetType resetType)
        {
            // Only the Zero reset type clears the data. Other reset types leave every entry
            // unchanged.
            if (resetType == TimeResetType.Zero)
            {
                foreach (var item in dic.Values)
                {
                    item.lastSubId = item.todaySubId;
                    item.todaySubId = -1;
                    item.pay = 0;
                    item.Liveness = 0;
                    item.selfChooseId.Clear();
                    item.realChooseId.Clear();
                }
            }
        }

        public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
        {
          
        }
        
        /// <summary>
        /// The amount is added to every entry whose activity is still known and has at least one
        /// child definition, and OnPayUpdate fires once for each such entry.
        /// </summary>
        void OnPayAmount(int obj)
        {
            foreach (var item in dic.Values)
            {
                var activityInfo = ActivityManager.GetActivityInfo(item.id);
                if (activityInfo != null && activityInfo.definition.childList != null && activityInfo.definition.childList.Count > 0)
                {
                    item.pay += obj;
                    OnPayUpdate?.Invoke(activityInfo);
                }
            }
        }

        /// <summary>
        /// One chance is earned when liveness reaches getSelectChance and one when pay reaches
        /// getExtendSelectChance, so at most 2. Before the showAwardTime hour the player's own
        /// picks are subtracted, and from that hour on the revealed picks are subtracted. For
        /// example, liveness 50 against 40 and pay 0 against 60 earns 1, and one pick already made
        /// leaves 0; a negative result is returned as 0.
        /// </summary>
        public int GetChance(ActivityInfo info)
        {
            int redPoint = 0;
            
            var data = GetData(info.id);
            var activityCharDef = info.definition.childList[0] as ActivityCharGuessDefinition;
            if (activityCharDef.getSelectChance <= data.Liveness)
            {
                redPoint++;
            }
            if (activityCharDef.getExtendSelectChance <= data.pay)
            {
                redPoint++;
            }

            if (TimeManager.GetServerLocalDateTime().Hour < activityCharDef.showAwardTime)
            {
                redPoint -= data.selfChooseId.Count;
            }
            else
            {
                redPoint -= data.realChooseId.Count;
            }
            if (redPoint < 0)
            {
                return 0;
            }
            return redPoint;
        }
        /// <summary>
        /// Counts the same earned chances as GetChance, from 0 to 2, without subtracting any picks
        /// already made.
        /// </summary>
        public int GetAllChance(ActivityInfo info)
        {
            int redPoint = 0;

            var data = GetData(info.id);
            var activityCharDef = info.definition.childList[0] as ActivityCharGuessDefinition;
            if (activityCharDef.getSelectChance <= data.Liveness)
            {
                redPoint++;
            }
            if (activityCharDef.getExtendSelectChance <= data.pay)
            {
                redPoint++;
            }

            if (redPoint < 0)
            {
                return 0;
            }
            return redPoint;
        }   

        /// <summary>
        /// Shifts each 0-based pick to 1-based and sends the array as the JSON parameter of the
        /// join request, so picks [0,2] are sent as 1 and 3. The 0-based list is kept in chooseTemp
        /// for JoinActivity.
        /// </summary>
        public void ReqChoose(ActivityInfo info, List<int> chooseIdxs)
        {
            chooseTemp = chooseIdxs;
            int[] list = new int[chooseIdxs.Count];
            for (int i = 0; i < chooseIdxs.Count; i++)
            {
                list[i] = chooseIdxs[i] + 1;
            }
            HotfixActivityManager.ReqJoinActivity(info.id, 0, null, null, JsonUtil.jsonEncode(list));
        }

        public void ReqGetChar(ActivityInfo info)
        {
            HotfixActivityManager.ReqPublicInfo(info.id);
        }

    }
}
