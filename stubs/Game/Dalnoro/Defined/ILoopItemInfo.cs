// Stand-in for the client's ILoopItemInfo: the base of the entries a looping bag list shows (items, equipment, ...).
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public interface ILoopItemInfo
    {
        uint DataId();
    }
}
