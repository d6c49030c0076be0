// Stand-in for the client's ItemGetAnimInfo: an item to fly in the "got items" animation.
namespace Dalnoro.App.UI
{
    public class ItemGetAnimInfo
    {
        public uint id;
        public byte type;
        public long count;

        public ItemGetAnimInfo(uint id, byte type, long count)
        {
            this.id = id;
            this.type = type;
            this.count = count;
        }
    }
}
