// Stand-in for the client's GearDifficultDefinition: one definition row, with the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class GearDifficultDefinition
    {
        public List<string> attrAdd = new List<string>();
        public List<float> attrValueAdd = new List<float>();
        public uint id;
        public object minFight;
        public string name;
        public int scoreAdd;
    }
}
