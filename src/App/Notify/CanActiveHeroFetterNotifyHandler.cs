/*
 * Computes a yes/no red dot for hero fetters that can be activated. Init subscribes to several
 * sources: the fetter manager's init reply, added-fetter event and set-active/set-inactive
 * replies, hero activation and removal, and the static OpenNexusPanel action. Each of these just
 * calls DispatchNotify so GetCount is re-evaluated, and Destroy unsubscribes every one. GetCount
 * returns 0 while the fetter feature is closed. Otherwise it returns 1 on the first fetter
 * definition that IsShowRed accepts.
 */
using System;
using System.Collections.Generic;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.Property;

namespace Dalnoro.App.Notify
{
    public class CanActiveHeroFetterNotifyHandler : BaseNotifyHandle
    {
        /// <summary>
        /// Static hook that other code can invoke to force a recount. Because it is static, each
        /// live handler adds its own OnOpenNexusPanel in Init and removes it in Destroy, or a
        /// destroyed handler would keep receiving calls.
        /// </summary>
        public static Action OpenNexusPanel;

        public CanActiveHeroFetterNotifyHandler(int type) : base(type, 0)
        {
        }

        public override void Init()
        {
            base.Init();
            HeroFetterManager.OnReqInitBack += OnReqInitBack;
            HeroFetterManager.OnAddInfoEvent += OnAddFetter;
            HeroFetterManager.OnReqSetActiveBack += OnSetActiveFetter;
            HeroFetterManager.OnReqSetInactiveBack += OnReqSetInActiveFetter;

            HeroManager.OnActivateEvent += OnHeroActive;
            HeroManager.OnHeroRemoveEvent += OnRemoveHeros;

            OpenNexusPanel += OnOpenNexusPanel;
        }

        void OnRemoveHeros(List<HeroInfo> obj)
        {
            DispatchNotify();
        }

        void OnHeroActive(HeroInfo arg1, bool arg2)
        {
            DispatchNotify();
        }

        public override void Destroy()
        {
            base.Destroy();
            Dalnoro.App.HeroFetterManager.OnReqInitBack -= OnReqInitBack;
            Dalnoro.App.HeroFetterManager.OnAddInfoEvent -= OnAddFetter;
            Dalnoro.App.HeroFetterManager.OnReqSetActiveBack -= OnSetActiveFetter;
            Dalnoro.App.HeroFetterManager.OnReqSetInactiveBack -= OnReqSetInActiveFetter;

            HeroManager.OnActivateEvent -= OnHeroActive;
            HeroManager.OnHeroRemoveEvent -= OnRemoveHeros;

            OpenNexusPanel -= OnOpenNexusPanel;
        }

        void OnReqSetInActiveFetter(uint obj)
        {
            DispatchNotify();
        }

        void OnSetActiveFetter(uint obj)
        {
            DispatchNotify();
        }

        void OnAddFetter(uint obj)
        {
            DispatchNotify();
        }

        void OnReqInitBack()
        {
            DispatchNotify();
        }

        void OnOpenNexusPanel()
        {
            DispatchNotify();
        }

        public override void Reset()
        {
            base.Reset();
        }

        public override int GetCount()
        {
            if (!HeroFetterManager.isOpen)
            {
                return 0;
            }

            foreach (HeroFetterDefiniton definiton in HeroFetterDefined.GetInstance().GetAllDefs())
            {
                if (IsShowRed(definiton))
                {
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// A fetter shows a dot only when three things hold: its runtime info exists, that info
        /// reports canActive, and the player-prefs flag for that fetter id is still set. A fetter
        /// id with no info yields false.
        /// </summary>
        public bool IsShowRed(HeroFetterDefiniton def)
        {
            HeroFetterInfo info = HeroFetterManager.GetInfo(def.id);
            if (info != null && info.canActive)
            {
                return HotfixPlayerPrefsUtil.GetNewCanActiveFetter(def.id);
            }

            return false;
        }
    }
}
