// Stand-in for the client's GroupInfo: holds what it is given.

namespace Dalnoro.App.Version
{
    public class GroupInfo
    {
        public int group;
    }
}
