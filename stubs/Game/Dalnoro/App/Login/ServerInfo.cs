// Stand-in for the client's login server entry: kept to what the hot-fix uses.
namespace Dalnoro.App.Login
{
    public class ServerInfo
    {
        public uint id;
        public string name;
        public string fullName;
        public System.DateTime openTime;
        public uint area;
        public uint roleId;
        public bool isMaintain;
        public bool isCloseRecord;
    }
}
