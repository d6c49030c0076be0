// Stand-in for the client's CustomizeFlagType: the tabs of the looks panel.

namespace Dalnoro.Enums
{
    public enum CustomizeFlagType : byte
    {
        HeadInfo = 1,
        Model = 2,
        Title = 3,
        Honor = 4,
        Faeries = 5,
        HeadBorder = 6,
        NoraHeadInfo = 7,
        WingHeadInfo = 8,
    }
}
