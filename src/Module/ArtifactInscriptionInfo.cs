using System.Collections.Generic;

namespace Dalnoro.Module
{
    /// <summary>
    /// One inscription stone of an equipment item, with the stones of the next sequence that it
    /// leads to (ArtifactInscriptionPanel.SetInfo links them).
    /// </summary>
    public class ArtifactInscriptionInfo
    {
        public ArtifactEnhanceDefinition def;
        public List<ArtifactInscriptionInfo> subList = new List<ArtifactInscriptionInfo>();

        public ArtifactInscriptionInfo(ArtifactEnhanceDefinition def)
        {
            this.def = def;
        }
    }
}
