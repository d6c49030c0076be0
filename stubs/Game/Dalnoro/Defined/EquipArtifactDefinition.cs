// Stand-in for the client's EquipArtifactDefinition: one definition row, with the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class EquipArtifactDefinition
    {
        public List<object> baseList = new List<object>();
        public double[] campBase;
        public byte campId;
        public string[] campType;
        public string[] typeList;
    }
}
