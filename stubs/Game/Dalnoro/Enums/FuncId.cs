// Stand-in for the client's FuncId: guide function ids.

namespace Dalnoro.Enums
{
    public enum FuncId
    {
        SealLandHigh = 1,
    }
}
