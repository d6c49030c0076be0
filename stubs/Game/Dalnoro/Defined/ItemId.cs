// Stand-in for the client's ItemId: fixed item ids (the value is a placeholder; the client's table decides the real id).
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public static class ItemId
    {
        public const uint GOLD_DIAMOND = 2;
    }
}
