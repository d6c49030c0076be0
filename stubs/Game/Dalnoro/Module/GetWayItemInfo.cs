// Stand-in for the client's data of one get-way item: the item source it shows.
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    public class GetWayItemInfo
    {
        public SourceDataDefinition definition;
    }
}
