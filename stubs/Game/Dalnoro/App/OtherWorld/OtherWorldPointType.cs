// Stand-in for the client's OtherWorldPointType enum: the members the hot-fix names.
namespace Dalnoro.App.OtherWorld
{
    public enum OtherWorldPointType
    {
        start,
        pagoda,
        boss,
        elite,
        skillBox
    }
}
