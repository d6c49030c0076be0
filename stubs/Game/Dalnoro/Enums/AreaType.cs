// Stand-in for the client's AreaType: throne area groups.

namespace Dalnoro.Enums
{
    public enum AreaType
    {
        TwoX = 2,
    }
}
