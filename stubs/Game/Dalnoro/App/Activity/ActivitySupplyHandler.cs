// Stand-in for the client's ActivitySupplyHandler: the handler of the supply activity; keeps one data entry per supply activity.
// Left empty: JoinActivity, OnActivityPush, AddGetAward, Initialize, OnlyRefresh (the supplies and their buys come in Json and GotJson).
// The client's notify type for it appears nowhere in src: the stand-in gives it 19004.
using System;
using System.Collections.Generic;
using Dalnoro.Defined;
using Qingame.Sproto;

namespace Dalnoro.App.Activity
{
    public class ActivitySupplyHandler : BaseActivityHandler
    {
        public List<ActivitySupplyData> dataList = new List<ActivitySupplyData>();

        public ActivitySupplyData GetData(uint id)
        {
            return dataList.Find(p => p.info != null && p.info.id == id);
        }

        // A supply activity's data, made on its first JSON.
        private ActivitySupplyData GetOrAddData(ActivityInfo info)
        {
            ActivitySupplyData data = GetData(info.id);
            if (data == null)
            {
                data = new ActivitySupplyData { info = info };
                dataList.Add(data);
            }
            return data;
        }

        public override void Reset()
        {
            dataList.Clear();
        }

        // Json: each supply's sub id and the time it opens; GotJson: each one's buys.
        public override void InitJson(ActivityInfo info, string json)
        {
            if (!string.IsNullOrEmpty(json))
            {
                GetOrAddData(info).SetJsonData(json);
            }
        }

        public override bool InitGotJson(ActivityInfo info, string gotJson)
        {
            if (!string.IsNullOrEmpty(gotJson))
            {
                GetOrAddData(info).SetGotJsonData(gotJson);
            }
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
            return 19004;
        }

        public override void Initialize(ActivityInfo activityInfo)
        {
        }

        public override void OnLoginOut()
        {
            dataList.Clear();
        }

        public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
        {
        }
    }
}
