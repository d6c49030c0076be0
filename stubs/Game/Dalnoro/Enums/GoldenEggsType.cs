// Stand-in for the client's GoldenEggsType: the kinds of golden egg.

namespace Dalnoro.Enums
{
    public static class GoldenEggsType
    {
        public const int normal = 1;
        public const int final = 2;
    }
}
