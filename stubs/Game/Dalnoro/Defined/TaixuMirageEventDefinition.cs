// Stand-in for the client's mirage event definition: kept to what the hot-fix uses.
namespace Dalnoro.Defined
{
    public class TaixuMirageEventDefinition
    {
        public uint id;
        public int type;
        public string name;
        public string des;
        public string icon;
        public int weight;
        public object param;
    }
}
