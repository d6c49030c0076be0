// Stand-in for the client's class ActivityAwardSelelctInfo: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.App.Activity
{
    public class ActivityAwardSelelctInfo
    {
        public uint callBack;
        public string des;
        public bool isCanGet;
        public List<uint> table;
    }
}
