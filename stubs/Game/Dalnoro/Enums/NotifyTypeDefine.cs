// Stand-in for the client's NotifyTypeDefine enum: the red-dot notice types the hot-fix names.
// Their numbers appear nowhere in src: the stand-in gives them distinct values of its own, apart from the other notify types.

namespace Dalnoro.Enums
{
    public enum NotifyTypeDefine
    {
        HotfixSupplyAct = 19201,
        HotfixPayAct,
        HotfixHaohuaAct,
        HotfixActCmd
    }
}
