// Stand-in for the client's item source definition: where an item can be got.
namespace Dalnoro.Defined
{
    public class SourceDataDefinition
    {
        public uint id;
        public uint tran;
        public byte type;
    }
}
