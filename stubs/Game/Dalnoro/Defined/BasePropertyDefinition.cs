// Stand-in for the client's BasePropertyDefinition: one definition row, with the fields the hot-fix reads.
using Dalnoro.Hotfix;

namespace Dalnoro.Defined
{
    public class BasePropertyDefinition : BaseGameHotfixBsDefineExtend
    {
        public string name;
        public string des;
        public uint id;
    }
}
