// Stand-in for the client's TaixuMirageFightDefinition: one definition row, with the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class TaixuMirageFightDefinition
    {
        public object name;
        public List<int> weekUp = new List<int>();
    }
}
