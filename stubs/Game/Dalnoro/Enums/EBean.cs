// Stand-in for the client's EBean: the kinds of thing an award names.

namespace Dalnoro.Enums
{
    public static class EBean
    {
        public enum Type : byte
        {
            None = 0,
        }
    }
}
