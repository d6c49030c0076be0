// Stand-in for the client's server definitions: the server groups (areas) it was given.
// Left empty: InitializeGroup (src's patches replace them and do not call them).
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class ServerDefined
    {
        private static ServerDefined _instance;

        public List<ServerGroupDefinition> groupList = new List<ServerGroupDefinition>();

        public static ServerDefined GetInstance()
        {
            return _instance ?? (_instance = new ServerDefined());
        }

        private void InitializeGroup(byte[] bytes)
        {
        }
    }
}
