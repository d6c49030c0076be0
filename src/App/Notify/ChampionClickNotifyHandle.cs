/*
 * Shows a red dot for the champion challenge until it is clicked for the day. IsShowRed is true
 * only when the Champion_Challenge function is unlocked, the champion arena handler reports open,
 * and player prefs hold no click for the current day. Init registers a time-reset listener and the
 * click-time event, both of which redispatch. It listens for level-ups only while the function is
 * still locked.
 */
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.Arena;
using Dalnoro.App.TimeDate;
using Dalnoro.App.User;
using Dalnoro.Hotfix;
using Dalnoro.App.Property;
using UnityEngine;

namespace Dalnoro.App.Notify
{
    public class ChampionClickNotifyHandle : BaseNotifyHandle
    {
        public static bool IsShowRed()
        {

            if (LevelOpenVerify.IsOpen(FuncFixedId.Champion_Challenge, false) && ArenaManager.championHandler.IsOpen(false))
            {
                if (HotfixPlayerPrefsUtil.GetChampionClickInDay())
                    return false;

                return true;
            }

            return false;
        }

        public ChampionClickNotifyHandle(int type) : base(type, 0)
        {
        }

        public override void Destroy()
        {
            base.Destroy();
            TimeManager.RemoveTimeResetListener(TimeResetListener);
            HotfixPlayerPrefsUtil.OnChampionClickTime -= OnChampionClickTime;
            UserManager.OnLevelUpgrade -= OnLevelUpgrade;
        }

        public override void Reset()
        {
            base.Reset();
        }

        /// <summary>
        /// Each subscription is removed before it is added, so running Init again does not register
        /// a handler twice.
        /// </summary>
        public override void Init()
        {
            TimeManager.RemoveTimeResetListener(TimeResetListener);
            TimeManager.AddTimeResetListener(TimeResetListener);
            HotfixPlayerPrefsUtil.OnChampionClickTime -= OnChampionClickTime;
            HotfixPlayerPrefsUtil.OnChampionClickTime += OnChampionClickTime;
            UserManager.OnLevelUpgrade -= OnLevelUpgrade;
            if (!LevelOpenVerify.IsOpen(FuncFixedId.Champion_Challenge, false))
            {
                UserManager.OnLevelUpgrade += OnLevelUpgrade;
            }
        }

        /// <summary>
        /// Stays subscribed only until a level-up unlocks the function. It then unsubscribes itself
        /// and redispatches once, so later level-ups do nothing here.
        /// </summary>
        void OnLevelUpgrade(uint arg1, uint arg2)
        {
            if (LevelOpenVerify.IsOpen(FuncFixedId.Champion_Challenge, false))
            {
                UserManager.OnLevelUpgrade -= OnLevelUpgrade;
                DispatchNotify();
            }
        }

        private void OnChampionClickTime()
        {
            DispatchNotify();
        }


        void TimeResetListener(TimeResetType obj)
        {
            DispatchNotify();
        }

        public override int GetCount()
        {
            if (!IsShowRed())
            {
                return 0;
            }
            return 1;
        }
    }
}
