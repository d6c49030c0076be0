// Stand-in for the client's enum BagPanelFlag: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.App.Property
{
    public enum BagPanelFlag
    {
        Material,
        Other,
        Gift,
        HeroGem,
        GodWeapon,
        LIST_REWARD,
    }
}
