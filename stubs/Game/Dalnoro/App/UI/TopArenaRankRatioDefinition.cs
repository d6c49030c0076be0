// Stand-in for the client's top-arena rank ratio definition: kept to what the hot-fix uses.
namespace Dalnoro.App.UI
{
    public class TopArenaRankRatioDefinition
    {
        public uint id;
        public int teamNum;
    }
}
