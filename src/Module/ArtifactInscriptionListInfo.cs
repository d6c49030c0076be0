using System.Collections.Generic;

namespace Dalnoro.Module
{
    /// <summary>
    /// The stones of one sequence; more than one stone makes the sequence a branch.
    /// </summary>
    public class ArtifactInscriptionListInfo
    {
        public uint sequenceId;
        public List<ArtifactInscriptionInfo> list = new List<ArtifactInscriptionInfo>();
    }
}
