// Stand-in for the client's EntityType: the kinds of thing an icon shows.

namespace Dalnoro.Enums
{
    public enum EntityType : byte
    {
        Item = 1,
    }
}
