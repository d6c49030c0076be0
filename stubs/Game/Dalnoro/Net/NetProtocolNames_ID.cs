// Stand-in for the client's NetProtocolNames_ID: the server commands by name, each the command string it names.
namespace Dalnoro.Net
{
    public static class NetProtocolNames_ID
    {
        public const string c4281 = "c4281";
        public const string c4282 = "c4282";
        public const string c4283 = "c4283";
        public const string c4284 = "c4284";
        public const string c4285 = "c4285";
        public const string c4286 = "c4286";
        public const string c4287 = "c4287";
        public const string c4288 = "c4288";
        public const string c4289 = "c4289";
        public const string c4290 = "c4290";
    }
}
