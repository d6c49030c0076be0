// Stand-in for the client's server definitions: the server groups (areas) it was given.
// Its config file name (GroupTable "serverGroup") appears nowhere in src: the stand-in's own. The client reads it at its start (GlobalLogic.ReadTables).
// Left empty: InitializeGroup (src's patches replace them and do not call them).
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class ServerDefined
    {
        public const string GroupTable = "serverGroup";

        private static ServerDefined _instance;

        public List<ServerGroupDefinition> groupList = new List<ServerGroupDefinition>();

        public static ServerDefined GetInstance()
        {
            return _instance ?? (_instance = new ServerDefined());
        }

        // The client's loading of this class's tables: each given table goes to its reader.
        public void Load()
        {
            DefinedManager.Read(GroupTable, InitializeGroup);
        }

        private void InitializeGroup(byte[] bytes)
        {
        }
    }
}
