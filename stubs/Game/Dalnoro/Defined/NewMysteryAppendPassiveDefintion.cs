// Stand-in for the client's mystery-path passive: buff) definition.
namespace Dalnoro.Defined
{
    public class NewMysteryAppendPassiveDefintion
    {
        public uint id;
        public string des;
    }
}
