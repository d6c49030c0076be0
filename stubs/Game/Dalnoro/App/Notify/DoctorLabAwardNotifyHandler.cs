// Stand-in for the client's DoctorLabAwardNotifyHandler: the doctor-lab award red-dot handler.
using System;
using System.Collections.Generic;

namespace Dalnoro.App.Notify
{
    public class DoctorLabAwardNotifyHandler : ActivityNotifyHandle
    {
        public DoctorLabAwardNotifyHandler(int type) : base(type)
        {
        }

        public override int GetCount()
        {
            return base.GetCount();
        }
    }
}
