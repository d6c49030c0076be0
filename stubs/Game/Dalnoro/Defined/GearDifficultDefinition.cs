// Stand-in for the client's GearDifficultDefinition: one definition row, with the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class GearDifficultDefinition
    {
        public string[] attrAdd = new string[0];
        public float[] attrValueAdd = new float[0];
        public uint id;
        public object minFight;
        public string name;
        public int scoreAdd;
    }
}
