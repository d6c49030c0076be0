// Stand-in for the client's ConfirmType: the "don't ask again today" keys.

namespace Dalnoro.Enums
{
    public enum ConfirmType : byte
    {
        ScratchCardOneDay = 1,
        ScratchCardTenDay = 2,
    }
}
