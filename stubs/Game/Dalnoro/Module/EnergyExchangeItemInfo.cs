// Stand-in for the client's data of one energy-exchange item: the award id it exchanges and its exchange type.
using Dalnoro.App.EnergyExchange;

namespace Dalnoro.Module
{
    public class EnergyExchangeItemInfo
    {
        public uint id;
        public EnergyExchangeType type;
    }
}
