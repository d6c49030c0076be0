// Stand-in for the client's enum OpenFuncType: what a gained entry came from, as the hot-fix names it.
namespace Dalnoro.Enums
{
    public enum OpenFuncType
    {
        // The client's number isn't known (src shows none); 100 keeps it apart from AwardType's
        // kinds that ItemGetInfo.type also takes.
        TaixuAlchemyOutput = 100,
    }
}
