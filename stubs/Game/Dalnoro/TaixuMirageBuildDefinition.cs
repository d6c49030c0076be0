// Stand-in for the client's mirage building definition: kept to what the hot-fix uses.
namespace Dalnoro
{
    public class TaixuMirageBuildDefinition
    {
        public uint id;
        public string name;
    }
}
