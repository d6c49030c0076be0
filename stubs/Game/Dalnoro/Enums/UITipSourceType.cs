// Stand-in for the client's UITipSourceType: what the data given with a tip is.
namespace Dalnoro.Enums
{
    public enum UITipSourceType : byte
    {
        ItemId,
    }
}
