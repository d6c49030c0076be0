// Stand-in for the client's class ActivityTitleBarInfo: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.Defined;

namespace Dalnoro.App.Activity
{
    public class ActivityTitleBarInfo
    {
        public ActivityShopDefinition def;
        public bool hideAddButton;
        public uint id;
        public byte type;
    }
}
