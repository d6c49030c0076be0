// Stand-in for the client's data of one pay-rewards item: the paid offer it shows.
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    public class PayRewardsItemInfo
    {
        public PayDefinition definition;
    }
}
