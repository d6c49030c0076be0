// Stand-in for the client's TipsInfoType: what a registered tip shows.

namespace Dalnoro.UI
{
    public enum TipsInfoType
    {
        RESEARCHDETAIL,
    }
}
