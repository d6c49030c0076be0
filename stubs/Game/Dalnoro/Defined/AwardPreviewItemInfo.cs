// Stand-in for the client's class AwardPreviewItemInfo: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class AwardPreviewItemInfo
    {
        public AwardInfoDefinition def;
    }
}
