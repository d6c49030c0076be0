// Stand-in for the client's class BagInformationData: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.App.Property
{
    public class BagInformationData
    {
        public BagItemData itemInfo;
    }
}
