// Stand-in for the client's UIItemType: the tip layer an icon opens on (src passes 2 for it).
namespace Dalnoro.Enums
{
    public enum UIItemType : byte
    {
        Layer2 = 2,
    }
}
