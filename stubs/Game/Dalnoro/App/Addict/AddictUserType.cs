// Stand-in for the client's AddictUserType: named constants.

namespace Dalnoro.App.Addict
{
    public static class AddictUserType
    {
        public const int A = 1;
        public const int B = 2;
        public const int C = 3;
        public const int D = 4;
        public const int E = 5;
    }
}
