// Stand-in for the client's recommended-line: help) definition.
namespace Dalnoro.Defined
{
    public class RecommendLineDefinition
    {
        public uint id;
    }
}
