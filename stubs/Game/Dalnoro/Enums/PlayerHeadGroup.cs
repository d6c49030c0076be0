// Stand-in for the client's PlayerHeadGroup: named constants.

namespace Dalnoro.Enums
{
    public static class PlayerHeadGroup
    {
        public enum ItemFrameType : byte
        {
            FourPlayer = 4,
        }
    }
}
