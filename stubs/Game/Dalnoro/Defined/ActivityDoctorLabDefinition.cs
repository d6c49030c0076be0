// Stand-in for the client's activity child definition ActivityDoctorLabDefinition: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ActivityDoctorLabDefinition : BaseChildActivityDefinition
    {
        public uint actType;
    }
}
