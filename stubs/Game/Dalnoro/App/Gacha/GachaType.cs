// Stand-in for the client's enum GachaType: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.App.Gacha
{
    public enum GachaType
    {
        Advanced,
        LimitUp,
        LimitOne,
        General,
        Support,
        SelectOne,
    }
}
