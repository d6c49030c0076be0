// Stand-in for the client's DropDefined: the drop groups.
// Left empty: Initialize (the table's bytes: the host or a test fills the table).
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class DropDefined
    {
        private static DropDefined _instance;

        public static DropDefined GetInstance()
        {
            return _instance ?? (_instance = new DropDefined());
        }

        public Dictionary<uint, List<DropDefinition>> dict = new Dictionary<uint, List<DropDefinition>>();

        public void Initialize(byte[] bytes)
        {
        }

        public List<DropDefinition> GetDropDefinitionList(uint dropId)
        {
            return dict.TryGetValue(dropId, out var list) ? list : new List<DropDefinition>();
        }
    }
}
