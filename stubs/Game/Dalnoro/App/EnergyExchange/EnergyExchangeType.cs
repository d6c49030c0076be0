// Stand-in for the client's enum EnergyExchangeType: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.App.EnergyExchange
{
    public enum EnergyExchangeType
    {
    }
}
