// Stand-in for the client's class ActivityAwardSelelctInfo: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.Defined;

namespace Dalnoro.App.Activity
{
    public class ActivityAwardSelelctInfo
    {
        public Action<uint> callBack;
        public string des;
        public bool isCanGet;
        public Dictionary<uint, AwardInfoDefinition> table = new Dictionary<uint, AwardInfoDefinition>();
    }
}
