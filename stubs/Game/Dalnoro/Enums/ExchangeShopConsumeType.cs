// Stand-in for the client's constants ExchangeShopConsumeType: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Enums
{
    public static class ExchangeShopConsumeType
    {
        public const byte ResConsume = 1;
    }
}
