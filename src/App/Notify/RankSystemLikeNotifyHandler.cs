/*
 * Reports how many likes remain in the rank system. A like success, a top-score response and
 * opening the rank panel all call DispatchNotify, and GetCount returns the remaining like count
 * instead of a 0-or-1 flag.
 */
using Dalnoro.App.Rank;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.User;

namespace Dalnoro.App.Notify
{
    class RankSystemLikeNotifyHandler : BaseNotifyHandle
    {
        public RankSystemLikeNotifyHandler(int type)
            : base(type)
        {

        }
        public override void Destroy()
        {
            base.Destroy();
            RankSystemManager.OnLikeSuccess -= OnLikeSuccess;
            RankSystemManager.OnTopScoreBack -= OnTopScoreBack;
            RankSystemManager.OnOpenPanel -= OnOpenPanel;
        }
        public override void Reset()
        {
            base.Reset();
            RankSystemManager.OnLikeSuccess -= OnLikeSuccess;
            RankSystemManager.OnTopScoreBack -= OnTopScoreBack;
            RankSystemManager.OnOpenPanel -= OnOpenPanel;
        }

        /// <summary>
        /// Init attaches without removing first, so it relies on Reset or Destroy to have detached
        /// any earlier subscriptions.
        /// </summary>
        public override void Init()
        {
            RankSystemManager.OnLikeSuccess += OnLikeSuccess;
            RankSystemManager.OnTopScoreBack += OnTopScoreBack;
            RankSystemManager.OnOpenPanel += OnOpenPanel;
        }

        void OnLikeSuccess(uint uid, uint rankType)
        {
            DispatchNotify();
        }
        void OnOpenPanel(uint rankType)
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

            // The count stays 0 until topScoreInfo has arrived, so GetLeftLikeTimes is consulted
            // only once the top-score data exists.
            if (RankSystemManager.topScoreInfo != null)
            {
                return RankSystemManager.GetLeftLikeTimes();
            }
            return 0;

        }

    }
}
