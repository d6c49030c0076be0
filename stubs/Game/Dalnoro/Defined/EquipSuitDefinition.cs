// Stand-in for the client's EquipSuitDefinition: one definition row, with the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class EquipSuitDefinition
    {
        public string[] attr;
        public double[] attrValue;
        public int[] num;
    }
}
