// Stand-in for the client's EnergyExchangeManager: tells its listeners that an energy exchange was made.
using System;

namespace Dalnoro.App.EnergyExchange
{
    public static class EnergyExchangeManager
    {
        public static event Action<EnergyExchangeType> OnExchangeEvent;

        private static void DispatchOnExchangeEvent(EnergyExchangeType type)
        {
            OnExchangeEvent?.Invoke(type);
        }
    }
}
