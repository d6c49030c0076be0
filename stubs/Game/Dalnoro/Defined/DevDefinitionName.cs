// Stand-in for the client's DevDefinitionName: holds what it is given.

namespace Dalnoro.Defined
{
    public class DevDefinitionName
    {

    }
}
