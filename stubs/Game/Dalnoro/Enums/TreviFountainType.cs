// Stand-in for the client's TreviFountainType enum: the members the hot-fix names.
namespace Dalnoro.Enums
{
    public enum TreviFountainType
    {
        SMALL,
        BIG
    }
}
