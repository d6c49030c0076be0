/*
 * Creates one ActivityRedeemCodeData per activity id on Initialize and exposes the first one
 * stored. That data object lists the redeem-code children that can still be redeemed. Pushes
 * carrying GotJson clear the claimed awards and re-parse them through ActivityManager.
 */
using Qingame.Sproto;
using System.Collections.Generic;
using System.Linq;
using Dalnoro.Defined;

namespace Dalnoro.App.Activity
{
    public class ActivityRedeemCodeHandler : BaseActivityHandler
    {
        /// <summary>
        /// Keyed by activity id. Calling Initialize again for the same id keeps the original data
        /// object and the ActivityInfo it wraps.
        /// </summary>
        Dictionary<uint, ActivityRedeemCodeData> _dic = new Dictionary<uint, ActivityRedeemCodeData>();

        public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null)
        {

        }

        public override int GetNotifyType(ActivityDefinition info)
        {
            return 0;
        }

        public override bool InitGotJson(ActivityInfo info, string gotJson)
        {
            return true;
        }

        public override void Initialize(ActivityInfo activityInfo)
        {
            // activityInfo must be non-null, because its id is read without a check.
            if (!_dic.ContainsKey(activityInfo.id))
            {
                _dic[activityInfo.id] = new ActivityRedeemCodeData(activityInfo);
            }
        }

        /// <summary>
        /// Returns null when empty. With several activities, "first" means the first in dictionary
        /// enumeration, which follows no documented key order.
        /// </summary>
        public ActivityRedeemCodeData GetActivityRedeemCodeData()
        {
            if (_dic.Count == 0)
            {
                return null;
            }
            else
            {
                return _dic.FirstOrDefault().Value;
            }
        }

        public override void InitJson(ActivityInfo info, string json)
        {

        }

        public override void JoinActivity(SpRpcResult sp, ActivityInfo info, uint subId, int? param, int? param2, List<uint> joinResultList, int paramResult1, bool flag, object inside)
        {
        }

        public override void OnActivityPush(ActivityInfo info, SpRpcResult obj)
        {
            if (obj.Data["GotJson"] != null)
            {
                var gotJson = obj.Data["GotJson"].AsString();
                info.getAwardDict.Clear();
                // InitGotJson always returns true in this handler, so the parse always runs after
                // the clear.
                if (InitGotJson(info, gotJson))
                {
                    ActivityManager.AnalysisActivityGotJsonBytype(info.definition.type, info, gotJson);
                }
            }
        }

        public override void OnLoginOut()
        {
            _dic.Clear();
        }

        public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
        { }

        public override void Reset()
        {
            _dic.Clear();
        }
    }

    public class ActivityRedeemCodeData
    {
        private ActivityInfo _info;

        public ActivityRedeemCodeData(ActivityInfo info)
        {
            _info = info;
        }

        /// <summary>
        /// Builds a new list on every read. It keeps a child when it is unlimited, or when it is
        /// limited and still has more than zero uses left. For example, a limited child with 0 left
        /// is dropped.
        /// </summary>
        public List<ActivityRedeemCodeDefintion> GetLeftTimes
        {
            get
            {
                var redeemCodeDefintion = new List<ActivityRedeemCodeDefintion>();
                if (_info != null && _info.definition != null && _info.definition.childList != null && _info.definition.childList.Count > 0)
                {
                    for (var i = 0; i < _info.definition.childList.Count; i++)
                    {
                        var childActivityData = _info.definition.childList[i] as ActivityRedeemCodeDefintion;
                        var left = ActivityManager.GetAwardLeftTimes(childActivityData, out var isLimit);
                        if (!isLimit || (isLimit && left > 0))
                        {
                            redeemCodeDefintion.Add(childActivityData);
                        }
                    }
                }

                return redeemCodeDefintion;
            }
        }
    }
}
