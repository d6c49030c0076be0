// Stand-in for the client's ImmortalArrayAreaType: the areas of the immortal array.

namespace Dalnoro.App
{
    public enum ImmortalArrayAreaType : uint
    {
        taiyi = 1,
    }
}
