// Stand-in for the client's EquQuality: equipment qualities.

namespace Dalnoro.Enums
{
    public enum EquQuality
    {
        Warlock = 1,
    }
}
