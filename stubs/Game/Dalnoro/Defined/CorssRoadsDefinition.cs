// Stand-in for the client's CorssRoadsDefinition: one row of its config table, as loaded.
using Dalnoro.Hotfix;

namespace Dalnoro.Defined
{
    public class CorssRoadsDefinition : BaseGameHotfixBsDefineExtend
    {
        public string des;
        public string icon;
        public string name;
    }
}
