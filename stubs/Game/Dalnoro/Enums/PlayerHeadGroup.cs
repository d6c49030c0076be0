// Stand-in for the client's PlayerHeadGroup: named constants.

namespace Dalnoro.Enums
{
    public static class PlayerHeadGroup
    {
        public const int ItemFrameType = 1;
    }
}
