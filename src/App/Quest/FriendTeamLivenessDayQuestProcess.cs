/*
 * Tracks whether the player's friend-team liveness has reached a target, adding one step the first
 * time it does. hasAdd guards against counting the same crossing twice. It is recomputed from
 * current liveness at Init and on team data replies, and it is cleared when the player is left
 * without a team. SetProcessComplete is replaced so that reaching or falling below stepMax sends
 * complete or not-complete events.
 */
namespace Dalnoro.App.Quest
{
    using Dalnoro.App.FriendTeam;
    using Dalnoro.Hotfix;

    public class FriendTeamLivenessDayQuestProcess : BaseQuestProcess
    {
        /// <summary>
        /// Liveness threshold, parsed from para2 at Init.
        /// </summary>
        private int targetScore;
        /// <summary>
        /// True once the threshold has been counted for the current team state; it blocks further
        /// steps until it is cleared.
        /// </summary>
        private bool hasAdd;
        /// <summary>
        /// Completion state captured at Init, so a quest that was already complete never gets its
        /// award marked locally.
        /// </summary>
        private bool completeInit;

        public override void Init(QuestInfo info)
        {
            base.Init(info);
            this.targetScore = info.processParam.para2.ToInt32();
            FriendTeamManager.OnLivenessChangePush += this.OnLivenessChangePush;
            FriendTeamManager.OnTeamMsgChangePush += this.OnTeamMsgChangePush;
            FriendTeamManager.OnQuitSuccess += this.OnQuitSuccess;
            FriendTeamManager.OnTeamDataBack += this.OnTeamDataBack;
            this.completeInit = info.IsStepComplete;
            this.InitData();
        }

        private void InitData()
        {
            var value = FriendTeamManager.GetSelfLiveeness();
            // If liveness already meets the target, the later pushes will not add a step again.
            this.hasAdd = value >= this.targetScore;
        }

        public override void Destroy()
        {
            base.Destroy();
            FriendTeamManager.OnLivenessChangePush -= this.OnLivenessChangePush;
            FriendTeamManager.OnTeamMsgChangePush -= this.OnTeamMsgChangePush;
            FriendTeamManager.OnQuitSuccess -= this.OnQuitSuccess;
            FriendTeamManager.OnTeamDataBack -= this.OnTeamDataBack;
        }

        private void OnLivenessChangePush(uint id, int value)
        {
            // Liveness is re-read from the manager; the pushed value is not used.
            var score = FriendTeamManager.GetSelfLiveeness();
            if (!this.hasAdd && score >= this.targetScore)
            {
                this.SetProcessComplete(this.Info.CurrentStep + 1);
                this.hasAdd = true;
                //检查是否可领取，可以则进行本地标记
                var hasNoPri = FriendTeamQuestManager.IsNormalPrivilege(this._info);
                var hasPri = FriendTeamQuestManager.IsNeedPrivilege(this._info);
                var pri = FriendTeamManager.HasPrivilege();
                if (hasNoPri || (hasPri && pri))
                {
                    //原先就已经完成的对这个任务免疫
                    if (!this.completeInit && this.Info.IsStepComplete)
                    {
                        this.Info.hasGetAward = true;
                    }
                }
            }
        }

        public override void SetProcessComplete(long process)
        {
            // Completion state is captured before CurrentStep changes, so the transition into or
            // out of complete can be detected.
            var complete = this._info.IsStepComplete;

            // Equal values do nothing: no update, complete or not-complete event is sent.
            if (this._info.CurrentStep != process)
            {
                this._info.CurrentStep = process;
                QuestManager.DispatchQuestUpdate(this._info);

                //刷新时发生完成的事件
                if (process >= this._info.processParam.stepMax
                    && this._info.CanGetAward
                    && !complete)
                {
                    QuestManager.DispatchQuestComplete(this._info);
                }

                // Dropping below stepMax after being complete sends a not-complete event, unless
                // the award is already taken.
                if (complete && process < this._info.processParam.stepMax && !this._info.hasGetAward)
                {
                    QuestManager.DispatchQuestNoComplete(this._info);
                }
            }
        }

        private void OnTeamMsgChangePush(FriendTeamMsgInfo info)
        {
            if (!FriendTeamManager.HasTeam())
            {
                this.hasAdd = false;
            }
        }

        private void OnQuitSuccess()
        {
            if (!FriendTeamManager.HasTeam())
            {
                this.hasAdd = false;
            }
        }

        private void OnTeamDataBack()
        {
            this.InitData();
        }
    }
}
