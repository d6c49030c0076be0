/*
 * Drives a notification count for the other-world feature. Init subscribes to other-world,
 * formation-fight and time-reset events, each of whose handlers only calls DispatchNotify so the
 * base class asks GetCount again. Destroy detaches the same handlers. GetCount reads only static
 * state on OtherWorldManager and FightManager, so this handler keeps no state of its own.
 */
using Dalnoro.Defined;
using Dalnoro.App.OtherWorld;
using Dalnoro.App.Fight;
using Dalnoro.Hotfix;
using Dalnoro.Enums;
using Dalnoro.App.TimeDate;
namespace Dalnoro.App.Notify
{
    public class OtherWorldNotifyHandler : BaseNotifyHandle
    {
        public OtherWorldNotifyHandler(int type) : base(type) { }

        /// <summary>
        /// Each handler is removed before it is added, so calling Init more than once leaves one
        /// subscription per event instead of stacking copies that would dispatch several times for
        /// a single event.
        /// </summary>
        public override void Init()
        {
            base.Init();
            OtherWorldManager.OnSignUp -= OnSignUp;
            OtherWorldManager.OnSignUp += OnSignUp;

            OtherWorldManager.OnInitBack -= OnInitBack;
            OtherWorldManager.OnInitBack += OnInitBack;

            OtherWorldManager.OnBossPush -= OnBossPush;
            OtherWorldManager.OnBossPush += OnBossPush;

            OtherWorldManager.OnFightWin -= OnFightWin;
            OtherWorldManager.OnFightWin += OnFightWin;

            HotFormationHandler.OnUpdateFight -= OnUpdateFight;
            HotFormationHandler.OnUpdateFight += OnUpdateFight;

            // The time-reset listener goes through TimeManager methods instead of an event, but
            // the same remove-then-add order keeps it registered once.
            TimeManager.RemoveTimeResetListener(AddTimeResetListener);
            TimeManager.AddTimeResetListener(AddTimeResetListener);

            OtherWorldManager.OnRefresh -= OnRefresh;
            OtherWorldManager.OnRefresh += OnRefresh;

            OtherWorldManager.OnTimeRefresh -= OnTimeRefresh;
            OtherWorldManager.OnTimeRefresh += OnTimeRefresh;

            OtherWorldManager.OnGetCoin -= OnGetCoin;
            OtherWorldManager.OnGetCoin += OnGetCoin;
			
            OtherWorldManager.OnStepUpdateOonfirm -= OnStepUpdateOonfirm;
            OtherWorldManager.OnStepUpdateOonfirm += OnStepUpdateOonfirm;
        }

        private void OnStepUpdateOonfirm()
        {
            DispatchNotify();
        }

        private void OnGetCoin()
        {
            DispatchNotify();
        }

        private void OnTimeRefresh()
        {
            DispatchNotify();
        }

        void OnFightWin(OtherWorldMapPosDefinition obj)
        {
            DispatchNotify();
        }

        void OnRefresh() { DispatchNotify(); }
        void OnUpdateFight()
        {
            DispatchNotify();
        }
        void OnBossPush()
        {
            DispatchNotify();
        }
        void OnInitBack()
        {
            DispatchNotify();
        }
        void OnSignUp()
        {
            DispatchNotify();
        }


        /// <summary>
        /// Destroy must detach everything Init attached; a handler left on these static events
        /// would keep this object reachable and keep calling DispatchNotify after destruction.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            OtherWorldManager.OnSignUp -= OnSignUp;
            OtherWorldManager.OnInitBack -= OnInitBack;
            OtherWorldManager.OnBossPush -= OnBossPush;
            HotFormationHandler.OnUpdateFight -= OnUpdateFight;
            TimeManager.RemoveTimeResetListener(AddTimeResetListener);
            OtherWorldManager.OnRefresh -= OnRefresh;
            OtherWorldManager.OnFightWin -= OnFightWin;
            OtherWorldManager.OnTimeRefresh -= OnTimeRefresh;
            OtherWorldManager.OnGetCoin -= OnGetCoin;
            OtherWorldManager.OnStepUpdateOonfirm -= OnStepUpdateOonfirm;

        }

        private void AddTimeResetListener(TimeResetType obj)
        {
            DispatchNotify();
        }

        /// <summary>
        /// Returns only 0 or 1. It stays 0 until the feature is open and its info has arrived, then
        /// returns 1 at the first condition that holds, checked in order.
        /// </summary>
        public override int GetCount()
        {
            if (!OtherWorldManager.IsOpen(false) || !OtherWorldManager.isGetInfo)
                return 0;

            // An unsigned player is flagged once the power from GetFightPower(54) reaches the open
            // limit. For example, with a limit of 1000, a power of 1200 returns 1 before any phase
            // is checked.
            if (!OtherWorldManager.isSign && FightManager.formationHandler.GetFightPower(54) >= HotProjectDefined.otherWorldIdOpenLimit)
            {
                return 1;
            }

            // In the fight phase, boss attempts count only while bossLeftTimes is positive, and
            // then a movable boss or any boss damage flags it. Action attempts count only when
            // lockList is non-empty.
            if (OtherWorldManager.IsFightTime())
            {
                if (OtherWorldManager.bossLeftTimes > 0)
                {
                    if (OtherWorldManager.isCanMoveBoss)
                    {
                        return 1;
                    }
                    else if (OtherWorldManager.allBossHurt > 0)
                        return 1;
                }
                if (OtherWorldManager.actionLeftTimes > 0)
                {
                    if (OtherWorldManager.lockList.Count > 0)
                        return 1;
                }
            }
            else if (OtherWorldManager.IsShowTime())
            {
                // Outside fight time, the show phase flags an unclaimed box or a swept pagoda.
                if (OtherWorldManager.IsHaveGetBox() || OtherWorldManager.IsPagodaMopuped())
                    return 1;
            }


            return 0;
        }

    }
}
