/*
 * Counts claimable rank rewards per rank type through MultiNotifyHandle's id-based dispatch. A
 * claimed reward refreshes only its own rank type, while top-score results and likes refresh every
 * rank type listed by RankSystemDefined. For all but three rank types, GetCountById also adds the
 * count from notification type 10043.
 */
using Qingame;
using Dalnoro.App.Rank;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.App.Notify
{
    class NewRankSystemHasRewardAndLikeNotifyHandler : MultiNotifyHandle
    {
        public NewRankSystemHasRewardAndLikeNotifyHandler(int type) : base(type)
        {

        }

        public override void Destroy()
        {
            base.Destroy();
            RankSystemManager.OnGetRankAwardSuccess -= OnGetRankAwardSuccess;
            RankSystemManager.OnTopScoreBack -= OnTopScoreBack;
            RankSystemManager.OnLikeSuccess -= OnLikeSuccess;
        }

        public override void Reset()
        {
            base.Reset();
            // Reset detaches the rank callbacks and does not re-attach them, so Init must run
            // again before updates flow.
            RankSystemManager.OnGetRankAwardSuccess -= OnGetRankAwardSuccess;
            RankSystemManager.OnTopScoreBack -= OnTopScoreBack;
            RankSystemManager.OnLikeSuccess -= OnLikeSuccess;
        }
        public override void Init()
        {
            RankSystemManager.OnGetRankAwardSuccess += OnGetRankAwardSuccess;
            RankSystemManager.OnTopScoreBack += OnTopScoreBack;
            RankSystemManager.OnLikeSuccess += OnLikeSuccess;
        }

        void OnLikeSuccess(uint uid, uint rankType)
        {
            // A like reuses the refresh that covers all rank types.
            OnTopScoreBack();
        }

        void OnGetRankAwardSuccess(uint id)
        {
            // The award id is mapped to its definition to find which rank type to refresh; an id
            // with no definition refreshes nothing.
            RankSystemRankAwardDefintion def = RankSystemDefined.GetInstance().GetDefintion(id);
            if (def != null)
            {
                DispatchNotifyWithId(def.rankType);
            }
        }

        void OnTopScoreBack()
        {
            var rankTypes = RankSystemDefined.GetInstance().GetRankTypeList();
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
            if (!LevelOpenVerify.IsOpen(FuncFixedId.Rank, false))
            {
                return 0;
            }

            // When id is null, no rewards are counted and the switch below runs with typeId 0.
            int count = 0;
            uint typeId = 0;
            if (id != null)
            {
                // The id must box a uint, because unboxing any other boxed type throws.
                typeId = (uint)id;

                var subList = RankSystemDefined.GetInstance().GetRankAwardDefListByType(typeId);
                for (int i = 0; i < subList.Count; i++)
                {
                    if (RankSystemManager.CanGetReward(subList[i].id))
                    {
                        count++;
                    }
                }
            }

            // TotalActivationpower, ArenaMedal and TotalLevel count only their own rewards; every
            // other type also adds NotifyManager's count for 10043. Example: 2 claimable rewards
            // plus 1 from 10043 gives 3.
            switch (typeId)
            {
                case (uint)RankSystemRankType.TotalActivationpower:
                case (uint)RankSystemRankType.ArenaMedal:
                case (uint)RankSystemRankType.TotalLevel:
                    break;
                default:
                    count += NotifyManager.GetCount(10043, null);
                    break;
            }

            return count;
        }
    }
}
