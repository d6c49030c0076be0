// Stand-in for the client's HomeworldFurnitureSuitGroupDefintion: one row of its config table, as loaded.
using Dalnoro.Hotfix;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class HomeworldFurnitureSuitGroupDefintion : BaseGameHotfixBsDefineExtend
    {
        public List<HomeworldFurnitureSuitDefintion> defs = new List<HomeworldFurnitureSuitDefintion>();
    }
}
