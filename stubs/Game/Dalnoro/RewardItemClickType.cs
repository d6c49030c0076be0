// Stand-in for the client's enum RewardItemClickType: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro
{
    public enum RewardItemClickType
    {
        Click,
    }
}
