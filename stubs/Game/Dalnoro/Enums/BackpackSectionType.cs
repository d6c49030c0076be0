// Stand-in for the client's constants BackpackSectionType: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Enums
{
    public static class BackpackSectionType
    {
        public const uint PET_SPECIAIL_ITEM = 1;
    }
}
