// Stand-in for the client's HonorDisplayType: how an honour is shown.

namespace Dalnoro.Enums
{
    public enum HonorDisplayType : byte
    {
        Embellish = 1,
    }
}
