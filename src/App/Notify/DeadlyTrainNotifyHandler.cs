/*
 * Drives a one-or-zero notification count for the deadly train feature. Three external events each
 * call DispatchNotify: the click-once flag being set, a manager time update, and hero setup
 * finishing. GetCount decides the value from the feature unlock, the manager's open state, the
 * click-once flag and whether heroes have been set. Init must run before events arrive, and
 * Destroy detaches the same handlers.
 */
using System.Collections.Generic;
using Dalnoro.App.DeadlyTrain;
using Dalnoro.App.Property;

namespace Dalnoro.App.Notify
{
    /// <summary>
    /// 通知提示处理器 死亡列车
    /// </summary>
    public class DeadlyTrainNotifyHandler : BaseNotifyHandle
	{
        public DeadlyTrainNotifyHandler(int type) : base(type, 0)
        {

        }
        public override void Destroy()
        {
            base.Destroy();
            // Removing a newly constructed delegate still detaches the earlier subscription,
            // because delegates compare equal by target and method.
            HotfixPlayerPrefsUtil.OnSetCLickOnceType -= new System.Action<string>(OnSetCLickOnceType);
            DeadlyTrainManager.OnUpdateTimeEvent -= new System.Action(OnUpdateTimeEvent);
            DeadlyTrainManager.OnSetHeroFinish -= new System.Action<List<ItemGetInfo>>(OnSetHeroFinish);
        }

        public override void Init()
        {
            base.Init();
            // Unsubscribing first stops a repeated Init from adding a second copy of each handler,
            // which would dispatch twice per event.
            HotfixPlayerPrefsUtil.OnSetCLickOnceType -= new System.Action<string>(OnSetCLickOnceType);
            DeadlyTrainManager.OnUpdateTimeEvent -= new System.Action(OnUpdateTimeEvent);
            DeadlyTrainManager.OnSetHeroFinish -= new System.Action<List<ItemGetInfo>>(OnSetHeroFinish);
            HotfixPlayerPrefsUtil.OnSetCLickOnceType += new System.Action<string>(OnSetCLickOnceType);
            DeadlyTrainManager.OnUpdateTimeEvent += new System.Action(OnUpdateTimeEvent);
            DeadlyTrainManager.OnSetHeroFinish += new System.Action<List<ItemGetInfo>>(OnSetHeroFinish);
        }

        private void OnSetHeroFinish(List<ItemGetInfo> obj)
        {
            DispatchNotify();
        }

        private void OnUpdateTimeEvent()
        {
            DispatchNotify();
        }

        void OnSetCLickOnceType(string type)
        {
            // Other click-once keys are ignored; only this key feeds the flag check in GetCount.
            if (type == "App.DeadlyTrainOpen")
            {
                DispatchNotify();
            }
        }
        public override int GetCount()
        {
            if (User.LevelOpenVerify.IsOpen(Enums.FuncFixedId.Train_Open, false))
            {
                // State is recomputed before isOpening is read, so the count reflects the current
                // time rather than the last event.
                DeadlyTrainManager.CalculateStateAndTime();
                if (DeadlyTrainManager.isOpening && !HotfixPlayerPrefsUtil.GetCLickOnceType("App.DeadlyTrainOpen"))
                {
                    // Returns 1 only when the feature is unlocked, open, not yet clicked and has
                    // no hero list set; every other combination falls through to 0.
                    if (DeadlyTrainManager.isSetHeroList == false) return 1;
                }
            }
            return 0;
        }
    }
}
