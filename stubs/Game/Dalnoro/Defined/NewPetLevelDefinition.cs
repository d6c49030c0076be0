// Stand-in for the client's NewPetLevelDefinition: one definition row, with the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class NewPetLevelDefinition
    {
        public List<AwardInfoDefinition> costAwards = new List<AwardInfoDefinition>();
    }
}
