// Stand-in for the client's activity handler ActivityGachaHandler: kept to what the hot-fix uses; one data entry per gacha activity,
// made on its first JSON.
// Left empty: JoinActivity (src's patch replaces it), OnActivityPush, AddGetAward, Initialize, OnlyRefresh (the data comes in Json).
// Its notify type 233 is the one src registers the gacha activity's red-dot handler under (ActivityGachaFreeNotifyHandler).
using System;
using System.Collections.Generic;
using Dalnoro.Defined;
using Qingame.Sproto;

namespace Dalnoro.App.Activity
{
    public class ActivityGachaHandler : BaseActivityHandler
    {
        public override void Reset()
        {
            _dic.Clear();
        }

        public override void InitJson(ActivityInfo info, string json)
        {
            ActivityGachaData data = GetData(info.id);
            if (data == null)
            {
                data = new ActivityGachaData(info.id);
                _dic[info.id] = data;
            }
            data.Init(Qingame.Utils.JsonUtil.jsonDecode(json) as System.Collections.Hashtable ?? new System.Collections.Hashtable());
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
            return 233;
        }

        public override void Initialize(ActivityInfo activityInfo)
        {
        }

        public override void OnLoginOut()
        {
            _dic.Clear();
        }

        public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
        {
        }

        public ActivityGachaData GetData(uint id)
        {
            ActivityGachaData data;
            _dic.TryGetValue(id, out data);
            return data;
        }

        private Dictionary<uint, ActivityGachaData> _dic = new Dictionary<uint, ActivityGachaData>();
    }
}
