// Stand-in for the client's NewPlayerTipsDefinition: a help-tips entry and its sub entries.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class NewPlayerTipsDefinition
    {
        public List<NewPlayerTipsSubDefinition> subList = new List<NewPlayerTipsSubDefinition>();
    }
}
