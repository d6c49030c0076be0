// Stand-in for the client's ActivityNotifyHandle: the red-dot handler base of one activity kind.
using System;
using System.Collections.Generic;

namespace Dalnoro.App.Notify
{
    public class ActivityNotifyHandle : BaseNotifyHandle
    {
        protected bool isOpen;

        protected ActivityNotifyHandle()
        {
        }

        public ActivityNotifyHandle(int type) : base(type)
        {
        }

        public ActivityNotifyHandle(int type, int param) : base(type, param)
        {
        }

        public override void Init()
        {
            base.Init();
            isOpen = true;
        }

        public override void Destroy()
        {
            base.Destroy();
            isOpen = false;
        }

        // A notify id arrives boxed as whatever number type the sender used.
        protected uint GetUint(object id)
        {
            return id == null ? 0 : Convert.ToUInt32(id);
        }
    }
}
