// Stand-in for the client's GuideGroupDefinition: one row of its config table, as loaded.
using Dalnoro.Hotfix;

namespace Dalnoro.Defined
{
    public class GuideGroupDefinition : BaseGameHotfixBsDefineExtend
    {

    }
}
