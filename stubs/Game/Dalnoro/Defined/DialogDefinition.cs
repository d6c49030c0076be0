// Stand-in for the client's DialogDefinition: one row of its config table, as loaded.
using Dalnoro.Hotfix;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class DialogDefinition : BaseGameHotfixBsDefineExtend
    {
        public uint id;
        public List<DialogItemDefinition> dialogList = new List<DialogItemDefinition>();
    }
}
