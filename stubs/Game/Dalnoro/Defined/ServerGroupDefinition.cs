// Stand-in for the client's server group: area) definition.
namespace Dalnoro.Defined
{
    public class ServerGroupDefinition
    {
        public int groupId;
        public string name;
    }
}
