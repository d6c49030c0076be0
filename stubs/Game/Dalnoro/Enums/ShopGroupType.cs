// Stand-in for the client's enum ShopGroupType: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Enums
{
    public enum ShopGroupType
    {
        Activity,
        InvitationShop,
        GrocyShop,
        ExchangeShop,
        ActivityShop,
    }
}
