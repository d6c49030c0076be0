// Stand-in for the client's GeneDefined: the gene lab tables.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class GeneDefined
    {
        private static GeneDefined _instance;

        public static GeneDefined GetInstance()
        {
            return _instance ?? (_instance = new GeneDefined());
        }

        public Dictionary<uint, GeneLabDefinition> labDict = new Dictionary<uint, GeneLabDefinition>();

        public GeneLabDefinition GetLabDefinitionByType(uint type)
        {
            return labDict.TryGetValue(type, out var def) ? def : null;
        }
    }
}
