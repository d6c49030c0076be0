// Stand-in for the client's activity handler ActivityPayPrizeHandler: kept to what the hot-fix uses.
// The client's notify type for it appears nowhere in src: the stand-in gives it 19007. (The pay prizes are counted by the client's
// own ActivityPayPrizeNotifyHandler, which src patches; src's FirstPayNotifyHandler, 10036, counts only the first-pay activity.)
// Left empty: InitJson (src shows no JSON keys of the client's for it; src's patch makes the reward entry and reads its own "lt"
// before it); JoinActivity (no src job reads what it does: a claim goes through the award request); OnActivityPush (a push's step
// and JSON are already read by the manager); AddGetAward (the claim is kept in the activity's own record by the manager);
// Initialize (nothing to make before the server's data); OnlyRefresh (src shows no keys of the public info for it).
using System;
using System.Collections.Generic;
using Dalnoro.Defined;
using Qingame.Sproto;

namespace Dalnoro.App.Activity
{
    public class ActivityPayPrizeHandler : BaseActivityHandler
    {
        public override void Reset()
        {
            _rewardInfoDic.Clear();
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
            return 19007;
        }

        public override void Initialize(ActivityInfo activityInfo)
        {
        }

        public override void OnLoginOut()
        {
            _rewardInfoDic.Clear();
        }

        public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
        {
        }

        // A payment: each open pay-prize activity counts it towards its step.
        public void AddStep(long payNum)
        {
            foreach (ActivityInfo info in ActivityManager.GetActivityListByType("payPrize", true))
            {
                info.step += payNum;
            }
        }

        public ActivityPayPrizeRewardInfo GetRewardInfo(uint id)
        {
            ActivityPayPrizeRewardInfo info;
            _rewardInfoDic.TryGetValue(id, out info);
            return info;
        }

        private Dictionary<uint, ActivityPayPrizeRewardInfo> _rewardInfoDic = new Dictionary<uint, ActivityPayPrizeRewardInfo>();
    }
}
