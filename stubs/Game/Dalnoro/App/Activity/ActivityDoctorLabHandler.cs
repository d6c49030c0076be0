// Stand-in for the client's activity handler ActivityDoctorLabHandler: kept to what the hot-fix uses; one lab data entry per
// doctor-lab activity, set from its JSON.
// The client's notify type for it appears nowhere in src: the stand-in gives it 19005. (The labs are counted by the client's own
// ActivityDoctorLabNotifyHandle, which src patches.)
// Left empty: JoinActivity (src's patch replaces it whole); OnActivityPush (a push's JSON already went through InitJson);
// AddGetAward (the claim is kept in the activity's own record by the manager); OnlyRefresh (src shows no keys of the
// public info for the lab).
using System;
using System.Collections;
using System.Collections.Generic;
using Dalnoro.Defined;
using Qingame.Sproto;

namespace Dalnoro.App.Activity
{
    public class ActivityDoctorLabHandler : BaseActivityHandler
    {
        public override void Reset()
        {
            _dataDict.Clear();
        }

        public override void InitJson(ActivityInfo info, string json)
        {
            Hashtable table = Qingame.Utils.JsonUtil.jsonDecode(json) as Hashtable;
            GetDoctorLabData(info.id).SetData(table ?? new Hashtable());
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
            return 19005;
        }

        public override void Initialize(ActivityInfo activityInfo)
        {
            GetDoctorLabData(activityInfo.id);
        }

        public override void OnLoginOut()
        {
            _dataDict.Clear();
        }

        public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
        {
        }

        private Dictionary<uint, ActivityDoctorLabData> _dataDict = new Dictionary<uint, ActivityDoctorLabData>();

        public ActivityDoctorLabData GetDoctorLabData(uint id)
        {
            ActivityDoctorLabData data;
            if (!_dataDict.TryGetValue(id, out data))
            {
                data = new ActivityDoctorLabData { activityId = id };
                _dataDict[id] = data;
            }
            return data;
        }
    }
}
