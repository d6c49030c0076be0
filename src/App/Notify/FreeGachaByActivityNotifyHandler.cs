/*
 * Reports 1 while a free gacha draw is available through an activity, and 0 otherwise. Activity
 * list loads, activity state changes and the free-draw event each call DispatchNotify. Init
 * detaches all three handlers before attaching them, so repeated calls keep a single subscription,
 * and Destroy detaches them.
 */
using UnityEngine;
using Dalnoro.Hotfix;

namespace Dalnoro.App.Notify
{
    public class FreeGachaByActivityNotifyHandler : BaseNotifyHandle
    {
        public FreeGachaByActivityNotifyHandler(int type) : base(type, 0) { }

        public override void Destroy()
        {
            base.Destroy();
            Activity.ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;
            Activity.ActivityManager.OnActivityStateChange -= OnActivityStateChange;

            Gacha.GachaManager.Gacha2FreeEvent -= RefreshFree;


        }

        public override void Reset()
        {
            base.Reset();
        }

        public override void Init()
        {
            Activity.ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;
            Activity.ActivityManager.OnActivityStateChange -= OnActivityStateChange;

            Gacha.GachaManager.Gacha2FreeEvent -= RefreshFree;

            Activity.ActivityManager.OnGetActivityListInfo += OnGetActivityListInfo;
            Activity.ActivityManager.OnActivityStateChange += OnActivityStateChange;


            Gacha.GachaManager.Gacha2FreeEvent += RefreshFree;


        }

        /// <summary>
        /// The event's flag is ignored; GetCount queries the free state itself.
        /// </summary>
        private void RefreshFree(bool obj)
        {
            DispatchNotify();
        }

        private void OnActivityStateChange()
        {
            DispatchNotify();
        }

        private void OnGetActivityListInfo()
        {
            DispatchNotify();
        }

        public override int GetCount()
        {
            if (HotActivityManager.IsFreeGacha(2))
            {
                return 1;
            }
            return 0;
        }
    }
}
