// Stand-in for the client's enum GachaType: kept to what the hot-fix uses. General is 1 and Advanced (the senior summon) 2,
// as src shows them (Gacha1FreeEvent/Gacha2FreeEvent, pool 2 the senior summon in QuickButlerManager and GachaFuncGuideGroup);
// 4 is src's points draw. The others' numbers appear nowhere in src: the stand-in gives them distinct values of its own.
using System;
using System.Collections.Generic;

namespace Dalnoro.App.Gacha
{
    public enum GachaType
    {
        General = 1,
        Advanced = 2,
        LimitUp = 5,
        LimitOne = 6,
        Support = 7,
        SelectOne = 8,
    }
}
