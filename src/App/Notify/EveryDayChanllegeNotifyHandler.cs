/*
 * Reports whether any daily challenge can still be played. GetCount walks the manager's challenge
 * types and looks up each definition. It checks that the section is unlocked and that attempts
 * remain, and answers 1 at the first match or 0 otherwise. Exchanges, mop-ups, record info loads
 * and challenge battle finishes each call DispatchNotify. Init attaches these handlers without
 * detaching first, so it should be paired with Destroy before being called again.
 */
using UnityEngine;
using Dalnoro.Hotfix;
namespace Dalnoro.App.Notify
{
    internal class EveryDayChanllegeNotifyHandler : BaseNotifyHandle
    {
        public EveryDayChanllegeNotifyHandler(int type) : base(type, 0) { }
        public override void Init()
        {
            base.Init();

            Award.AwardManager.OnExchanged += OnExchanged;
            DailyChallenge.DailyChallengesManager.OnMopUpEvent += OnMopUpSuccess;
            DailyChallenge.DailyChallengesManager.OnGetRecordInfoEvent += OnGetRecordInfoEvent;
            Duplicate.DuplicateManager.dailyChallengeHandler.OnFinish += OnFinish;
        }

        public override int GetCount()
        {
            // The type list is copied to an array once; an empty list skips the loop and yields 0.
            Enums.DailyChallengeType[] enums = DailyChallenge.DailyChallengesManager.GetDailyChallengeTypes().ToArray();
            if (enums != null && enums.Length > 0)
            {
                for (int i = 0; i < enums.Length; i++)
                {
                    var def = Defined.DailyChallengeDefined.GetInstance().GetDefinition((uint)enums[i]);
                    if (IsOpen((int)def.sectionId) == true)
                    {
                        // The error code from the left-time query is discarded; only a positive
                        // remaining count matters, so 0 or a negative value leaves this section
                        // unmarked.
                        if (SubscribeManager.GetDailyChallengesLeftTime(def.sectionId, out int _errorCode) > 0)
                        {
                            return 1;
                        }
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Maps a section id to its unlock check: 10001, 10002 and 10003 select the three challenge
        /// unlock ids, and any other id counts as locked, so its section never raises the count.
        /// </summary>
        bool IsOpen(int id)
        {
            if (id == 10001)
            {
                return User.LevelOpenVerify.IsOpen(Enums.FuncFixedId.DailyChallengcType1, false);
            }
            else if (id == 10002)
            {
                return User.LevelOpenVerify.IsOpen(Enums.FuncFixedId.DailyChallengcType2, false);
            }
            else if (id == 10003)
            {
                return User.LevelOpenVerify.IsOpen(Enums.FuncFixedId.DailyChallengcType3, false);
            }
            return false;
        }
        private void OnExchanged(Award.AwardTimesInfo info)
        {
            DispatchNotify();
        }

        void OnMopUpSuccess(Duplicate.BattleResultInfo info, int times)
        {
            DispatchNotify();
        }

        void OnFinish(Duplicate.BattleResultInfo obj)
        {
            DispatchNotify();
        }
        void OnGetRecordInfoEvent()
        {
            DispatchNotify();
        }
        public override void Destroy()
        {
            base.Destroy();
            Award.AwardManager.OnExchanged -= OnExchanged;

            DailyChallenge.DailyChallengesManager.OnMopUpEvent -= OnMopUpSuccess;
            DailyChallenge.DailyChallengesManager.OnGetRecordInfoEvent -= OnGetRecordInfoEvent;
            Duplicate.DuplicateManager.dailyChallengeHandler.OnFinish -= OnFinish;
        }
    }
}
