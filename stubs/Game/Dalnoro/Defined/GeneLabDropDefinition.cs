// Stand-in for the client's GeneLabDropDefinition: one row of its config table, as loaded.
using Dalnoro.Hotfix;

namespace Dalnoro.Defined
{
    public class GeneLabDropDefinition : BaseGameHotfixBsDefineExtend
    {
        public int weight;
    }
}
