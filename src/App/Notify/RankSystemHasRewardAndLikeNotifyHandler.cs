/*
 * Counts claimable rank rewards per rank type through a MultiNotifyHandle that is queried by id.
 * An award success refreshes only the rank type of the claimed award, while a top-score response
 * refreshes every rank type listed in the definitions. GetCountById treats the id as a boxed uint
 * rank type and counts the award definitions of that type that RankSystemManager reports as
 * claimable.
 */
using Dalnoro.App.Rank;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.User;

namespace Dalnoro.App.Notify
{
    class RankSystemHasRewardAndLikeNotifyHandler : MultiNotifyHandle
    {
        public RankSystemHasRewardAndLikeNotifyHandler(int type)
            : base(type)
        {

        }
        public override void Destroy()
        {
            base.Destroy();
            RankSystemManager.OnGetRankAwardSuccess -= OnGetRankAwardSuccess;
            RankSystemManager.OnTopScoreBack -= OnTopScoreBack;
        }
        /// <summary>
        /// Reset detaches the same handlers as Destroy. Init only adds them, so it expects Reset or
        /// Destroy to have run before it is called again.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            RankSystemManager.OnGetRankAwardSuccess -= OnGetRankAwardSuccess;
            RankSystemManager.OnTopScoreBack -= OnTopScoreBack;
        }


        public override void Init()
        {
            RankSystemManager.OnGetRankAwardSuccess += OnGetRankAwardSuccess;
            RankSystemManager.OnTopScoreBack += OnTopScoreBack;
        }
        void OnGetRankAwardSuccess(uint id)
        {
            // An unknown award id gives null, and then nothing is dispatched.
            RankSystemRankAwardDefintion def = RankSystemDefined.GetInstance().GetDefintion(id);
            if (def != null)
            {
                DispatchNotifyWithId(def.rankType);
            }
        }
        void OnTopScoreBack()
        {
            System.Collections.Generic.List<uint> rankTypes = RankSystemDefined.GetInstance().GetRankTypeList();
            if (rankTypes != null)
            {
                for (int i = 0; i < rankTypes.Count; i++)
                {
                    DispatchNotifyWithId(rankTypes[i]);
                }
            }

        }


        public override int GetCountById(object id)
        {
            if (!LevelOpenVerify.IsOpen(FuncFixedId.VAULT_SYSTEM))
                return 0;

            int count = 0;
            if (id != null)
            {
                // The unboxing cast needs id to be a boxed uint; a boxed int would throw
                // InvalidCastException.
                uint rankType = (uint)id;
                System.Collections.Generic.List<RankSystemRankAwardDefintion> defList = RankSystemDefined.GetInstance().GetRankAwardDefListByType(rankType);
                // For example, a rank type with three award definitions, two of them claimable,
                // gives a count of 2.
                for (int i = 0; i < defList.Count; i++)
                {
                    RankSystemRankAwardDefintion def = defList[i];
                    if (RankSystemManager.CanGetReward(def.id))
                        count++;
                }
            }
            return count;
        }

    }
}
