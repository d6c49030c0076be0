// Stand-in for the client's activity handler ActivityCarnivalHandler: kept to what the hot-fix uses; whether each carnival's
// privilege card is open. The client's notify type for it appears nowhere in src: the stand-in gives it 19001. (src's
// SnowZoneCarnivalNotifyHandler, 10128, is registered nowhere.)
// Left empty: InitJson (src shows no JSON key of the client's for it; src's patch reads its own "st" and "sq" after it);
// JoinActivity (a join only starts the card's payment: the payment is not rebuilt, so no card opens); OnActivityPush (a push's
// JSON already went through InitJson); AddGetAward (the claim is kept in the activity's own record by the manager); Initialize
// (nothing to make before the JSON); OnlyRefresh (src shows no keys of the public info for it).
using System;
using System.Collections.Generic;
using Dalnoro.Defined;
using Qingame.Sproto;

namespace Dalnoro.App.Activity
{
    public class ActivityCarnivalHandler : BaseActivityHandler
    {
        public override void Reset()
        {
            _openPrivilege.Clear();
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
        }

        public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null)
        {
        }

        public override int GetNotifyType(ActivityDefinition info)
        {
            return 19001;
        }

        public override void Initialize(ActivityInfo activityInfo)
        {
        }

        public override void OnLoginOut()
        {
            _openPrivilege.Clear();
        }

        public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
        {
        }

        private Dictionary<uint, bool> _openPrivilege = new Dictionary<uint, bool>();

        public bool IsOpenPrivilege(uint id)
        {
            bool open;
            return _openPrivilege.TryGetValue(id, out open) && open;
        }
    }
}
