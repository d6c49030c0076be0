// Stand-in for the client's AncientWarsBuffDefinition: one definition row, with the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class AncientWarsBuffDefinition
    {
        public List<AncientWarsBuffSubDefinition> subList = new List<AncientWarsBuffSubDefinition>();
    }
}
