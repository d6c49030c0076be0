// Stand-in for the client's GemstoneQualityDefinition: one definition row, with the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class GemstoneQualityDefinition
    {
        public List<double> attrList = new List<double>();
        public long exp;
        public uint level;
        public int provideExp;
    }
}
