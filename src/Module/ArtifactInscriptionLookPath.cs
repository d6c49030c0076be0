namespace Dalnoro.Module
{
    /// <summary>
    /// A previewed branch choice: at this sequence, the stone at this index of its list.
    /// </summary>
    public class ArtifactInscriptionLookPath
    {
        public uint sequenceId;
        public int index;

        public ArtifactInscriptionLookPath(uint sequenceId, int index)
        {
            this.sequenceId = sequenceId;
            this.index = index;
        }
    }
}
