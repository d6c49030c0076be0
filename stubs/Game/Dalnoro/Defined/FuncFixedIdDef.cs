// Stand-in for the client's FuncFixedIdDef: function ids named by their number.

namespace Dalnoro.Defined
{
    public enum FuncFixedIdDef : uint
    {
        OpenFightWay_NotRepacle_203 = 203,
    }
}
