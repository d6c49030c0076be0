// Stand-in for the client's ShowIconDefinition: an icon to show (its id, picture folder and name).
namespace Dalnoro.Defined
{
    public class ShowIconDefinition
    {
        public uint id;
        public uint iconId;
        public string folder;
        public string name;
    }
}
