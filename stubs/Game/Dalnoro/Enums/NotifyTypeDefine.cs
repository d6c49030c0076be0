// Stand-in for the client's NotifyTypeDefine enum: the red-dot notice types the hot-fix names.

namespace Dalnoro.Enums
{
    public enum NotifyTypeDefine
    {
        HotfixSupplyAct,
        HotfixPayAct,
        HotfixHaohuaAct,
        HotfixActCmd
    }
}
