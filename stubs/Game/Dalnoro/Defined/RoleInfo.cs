// Stand-in for the client's RoleInfo: holds the fields the hot-fix reads.

namespace Dalnoro.Defined
{
    public class RoleInfo
    {
        public int serverId;
    }
}
