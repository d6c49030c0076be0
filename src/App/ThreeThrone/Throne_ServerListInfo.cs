using System.Collections.Generic;

namespace Dalnoro.App.ThreeThrone
{
    /// <summary>
    /// One throne area and its servers, in the order the server list reply gives them
    /// (BaseThroneNewHandler.GetServerList makes one per area).
    /// </summary>
    public class Throne_ServerListInfo
    {
        public uint Area;
        public List<Throne_ServerInfo> infos = new List<Throne_ServerInfo>();
    }
}
