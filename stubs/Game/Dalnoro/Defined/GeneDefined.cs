// Stand-in for the client's GeneDefined: the gene lab tables.
// The config file names of the labs and their drops (LabTable, DropTable) appear nowhere in src: the stand-in's own.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class GeneDefined
    {
        public const string LabTable = "geneLab";
        public const string DropTable = "geneLabDrop";

        private static GeneDefined _instance;

        public static GeneDefined GetInstance()
        {
            return _instance ?? (_instance = new GeneDefined());
        }

        public Dictionary<uint, GeneLabDefinition> labDict = new Dictionary<uint, GeneLabDefinition>();

        public List<GeneLabDropDefinition> dropList = new List<GeneLabDropDefinition>();

        public GeneLabDefinition GetLabDefinitionByType(uint type)
        {
            return labDict.TryGetValue(type, out var def) ? def : null;
        }
    }
}
