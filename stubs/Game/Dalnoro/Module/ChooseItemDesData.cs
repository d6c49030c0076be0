// Stand-in for the client's class ChooseItemDesData: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Module
{
    public class ChooseItemDesData
    {
        public string des;
        public string key;
    }
}
