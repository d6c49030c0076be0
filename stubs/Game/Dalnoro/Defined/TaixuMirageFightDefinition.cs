// Stand-in for the client's TaixuMirageFightDefinition: one definition row, with the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class TaixuMirageFightDefinition
    {
        public string name;
        public int[] weekUp = new int[0];
    }
}
