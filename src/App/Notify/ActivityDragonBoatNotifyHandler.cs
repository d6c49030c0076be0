/*
 * Notify handler that keeps the base lifecycle and reports 0 for any id, so it never signals
 * anything.
 */
using System;

namespace Dalnoro.App.Notify
{
    class ActivityDragonBoatNotifyHandler : ActivityNotifyHandle
    {
        public override void Reset()
        {
            base.Reset();
        }

        public override void Init()
        {
            base.Init();
        }

        public override void Destroy()
        {
            base.Destroy();
        }

        public override Int32 GetCountById(Object id)
        {
            return 0;
        }
    }
}
