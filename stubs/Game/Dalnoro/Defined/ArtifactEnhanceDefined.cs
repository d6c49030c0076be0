// Stand-in for the client's ArtifactEnhanceDefined: the artifact enhance rows by equipment.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class ArtifactEnhanceDefined
    {
        public const uint TEXT_GROWID = 1;

        private static ArtifactEnhanceDefined _instance;

        public static ArtifactEnhanceDefined GetInstance()
        {
            return _instance ?? (_instance = new ArtifactEnhanceDefined());
        }

        public Dictionary<uint, List<ArtifactEnhanceDefinition>> dict = new Dictionary<uint, List<ArtifactEnhanceDefinition>>();

        public List<ArtifactEnhanceDefinition> GetDefList(uint equipId)
        {
            return dict.TryGetValue(equipId, out var list) ? list : new List<ArtifactEnhanceDefinition>();
        }
    }
}
