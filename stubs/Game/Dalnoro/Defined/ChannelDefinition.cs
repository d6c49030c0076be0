// Stand-in for the client's ChannelDefinition: one row of its config table, as loaded.
using Dalnoro.Hotfix;

namespace Dalnoro.Defined
{
    public class ChannelDefinition : BaseGameHotfixBsDefineExtend
    {

    }
}
