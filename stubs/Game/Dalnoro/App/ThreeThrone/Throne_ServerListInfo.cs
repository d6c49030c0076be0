// Stand-in for the client's throne area: its servers.
using System.Collections.Generic;

namespace Dalnoro.App.ThreeThrone
{
    public class Throne_ServerListInfo
    {
        public uint Area;
        public List<Throne_ServerInfo> infos = new List<Throne_ServerInfo>();
    }
}
