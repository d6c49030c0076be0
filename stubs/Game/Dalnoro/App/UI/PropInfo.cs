// Stand-in for the client's prop record: an item's type, id and count.
namespace Dalnoro.App.UI
{
    public class PropInfo
    {
        public uint type;
        public uint id;
        public uint count;
    }
}
