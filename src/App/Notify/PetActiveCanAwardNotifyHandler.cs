/*
 * Shows a single-count notification for the new-pet award. Two hotfix events both route to one
 * handler that calls DispatchNotify, and GetCount maps PetNewManager.isRedPoint to 1 or 0.
 */
using System;
using Dalnoro.App;
using Dalnoro.Utils;
namespace Dalnoro.App.Notify
{
    class PetActiveCanAwardNotifyHandler : BaseNotifyHandle
    {
        public PetActiveCanAwardNotifyHandler(int type) : base(type)
        {

        }

        public override void Init()
        {
            base.Init();
            HotfixEventUtil.AddEventListener("NewPetAwardEvent", NewPetAwardEvent);
            HotfixEventUtil.AddEventListener("NewPetAwardPetsGet", NewPetAwardEvent);
        }

        /// <summary>
        /// The event names and method here mirror Init, so both registrations are removed.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            HotfixEventUtil.RemoveEventListener("NewPetAwardEvent", NewPetAwardEvent);
            HotfixEventUtil.RemoveEventListener("NewPetAwardPetsGet", NewPetAwardEvent);
        }

        void NewPetAwardEvent(System.Object o)
        {
            DispatchNotify();
        }

        public override int GetCount()
        {
            if (PetNewManager.isRedPoint())
                return 1;

            return 0;
        }
    }


}
