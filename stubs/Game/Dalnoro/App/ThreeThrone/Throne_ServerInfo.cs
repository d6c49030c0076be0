// Stand-in for the client's throne server entry: one server of an area and its holder.
namespace Dalnoro.App.ThreeThrone
{
    public class Throne_ServerInfo
    {
        public uint server;
        public uint roleId;
        public bool _isDraw;
    }
}
