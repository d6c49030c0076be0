/*
 * Gives the total count of claimable rank rewards across all rank types. Award success and
 * top-score responses both call DispatchNotify, and once the vault function is open, GetCount
 * walks every award definition.
 */
using Dalnoro.App.Rank;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.User;

namespace Dalnoro.App.Notify
{
    class RankSystemHasRewardNotifyHandler : BaseNotifyHandle
    {
        public RankSystemHasRewardNotifyHandler(int type)
            : base(type)
        {

        }

        public override void Destroy()
        {
            base.Destroy();
            RankSystemManager.OnGetRankAwardSuccess -= OnGetRankAwardSuccess;
            RankSystemManager.OnTopScoreBack -= OnTopScoreBack;
        }
        public override void Reset()
        {
            base.Reset();
            RankSystemManager.OnGetRankAwardSuccess -= OnGetRankAwardSuccess;
            RankSystemManager.OnTopScoreBack -= OnTopScoreBack;
        }

        /// <summary>
        /// Handlers are added without being removed first, so each Init expects a prior Reset or
        /// Destroy to avoid a double subscription.
        /// </summary>
        public override void Init()
        {
            RankSystemManager.OnGetRankAwardSuccess += OnGetRankAwardSuccess;
            RankSystemManager.OnTopScoreBack += OnTopScoreBack;
        }
        void OnGetRankAwardSuccess(uint id)
        {
            DispatchNotify();
        }
        void OnTopScoreBack()
        {
            DispatchNotify();
        }

        public override int GetCount()
        {
            if (!LevelOpenVerify.IsOpen(FuncFixedId.VAULT_SYSTEM))
                return 0;

            int count = 0;
            System.Collections.Generic.List<RankSystemRankAwardDefintion> defList = RankSystemDefined.GetInstance().GetRankAwardDefList();
            for (int i = 0; i < defList.Count; i++)
            {
                RankSystemRankAwardDefintion def = defList[i];
                // Definitions with rankType 0 are skipped and never add to the total. For example,
                // four claimable definitions, one of them of type 0, give 3.
                if (defList[i].rankType == 0)
                    continue;
                if (RankSystemManager.CanGetReward(def.id))
                    count++;
            }
            return count;
        }

    }
}
