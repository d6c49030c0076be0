// Stand-in for the client's ActivityCardHandler: the handler of the month-card activity; keeps one card state per activity.
// The client's notify type for it appears nowhere in src: the stand-in gives it 19009.
// Left empty: InitJson (src shows no JSON keys for the month card); JoinActivity (a join only starts the card's payment: the
// payment is not rebuilt); OnActivityPush (a push's step and JSON are already read by the manager); AddGetAward (the claim is
// kept in the activity's own record by the manager); Initialize (nothing to make before the server's data); OnlyRefresh (src
// shows no keys of the public info for it).
using System;
using System.Collections.Generic;
using Dalnoro.Defined;
using Qingame.Sproto;

namespace Dalnoro.App.Activity
{
    public class ActivityCardHandler : BaseActivityHandler
    {
        private readonly Dictionary<uint, ActivityCardInfo> _cards = new Dictionary<uint, ActivityCardInfo>();

        public ActivityCardInfo GetCardInfo(ActivityInfo info)
        {
            if (info == null)
            {
                return null;
            }
            ActivityCardInfo card;
            if (!_cards.TryGetValue(info.id, out card))
            {
                card = new ActivityCardInfo();
                _cards[info.id] = card;
            }
            return card;
        }

        public override void Reset()
        {
            _cards.Clear();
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
            return 19009;
        }

        public override void Initialize(ActivityInfo activityInfo)
        {
        }

        public override void OnLoginOut()
        {
            _cards.Clear();
        }

        public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
        {
        }
    }
}
