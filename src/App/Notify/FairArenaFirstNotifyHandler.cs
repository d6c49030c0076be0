/*
 * Shows 1 when the arena is open and its first-win reward is claimable, otherwise 0. Info loads,
 * first-award claims and score pushes each call DispatchNotify. Init detaches the three handlers
 * before attaching them, so calling it again leaves one subscription each, and Destroy detaches
 * them.
 */
using Dalnoro.App.FairArena;
namespace Dalnoro.App.Notify
{
    /// <summary>
    /// 通知提示处理器：冠军赛有无首胜可领取
    /// </summary>
    public class FairArenaFirstNotifyHandler : BaseNotifyHandle
	{
        public FairArenaFirstNotifyHandler(int type) : base(type, 0)
        {

        }

        public override void Reset()
        {
            base.Reset();
        }

        public override void Destroy()
        {
            base.Destroy();
            FairArenaManager.OnInitInfoBack -= this.OnInitInfoBack;
            FairArenaManager.OnGetFirstAward -= this.OnGetFirstAward;
            FairArenaManager.OnScorePush -= this.OnScorePush;
        }

        public override void Init()
        {
            FairArenaManager.OnInitInfoBack -= this.OnInitInfoBack;
            FairArenaManager.OnGetFirstAward -= this.OnGetFirstAward;
            FairArenaManager.OnScorePush -= this.OnScorePush;

            FairArenaManager.OnInitInfoBack += this.OnInitInfoBack;
            FairArenaManager.OnGetFirstAward += this.OnGetFirstAward ;
            FairArenaManager.OnScorePush += this.OnScorePush;
        }

        private void OnScorePush()
        {
            this.DispatchNotify();
        }

        /// <summary>
        /// The claimed award id is not used; any claim triggers a dispatch.
        /// </summary>
        private void OnGetFirstAward(uint obj)
        {
            this.DispatchNotify();
        }

        private void OnInitInfoBack()
        {
            this.DispatchNotify();
        }

        public override int GetCount()
        {
            // Checked before the first-win query, so a closed arena reports 0 whatever its award
            // state.
            if (!FairArenaManager.IsOpen(false))
            {
                return 0;
            }
            if (FairArenaManager.IsCanGetFirst())
            {
                return 1;
            }
            return 0;
        }
    }
}
