// Stand-in for the client's NewPlayerTipsGroupDefinition: a group of the help-tips table and its entries by id.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class NewPlayerTipsGroupDefinition
    {
        public int type;
        public Dictionary<uint, NewPlayerTipsDefinition> dict = new Dictionary<uint, NewPlayerTipsDefinition>();
    }
}
