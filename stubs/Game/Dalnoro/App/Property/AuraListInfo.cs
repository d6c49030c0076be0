// Stand-in for the client's AuraListInfo: holds what it is given.
using Dalnoro.Defined;

namespace Dalnoro.App.Property
{
    public class AuraListInfo
    {
        public AuraDefinition def;
        public bool isOpen;
    }
}
