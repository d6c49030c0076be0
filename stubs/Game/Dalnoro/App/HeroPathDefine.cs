// Stand-in for the client's HeroPathDefine: named constants.

namespace Dalnoro.App
{
    public static class HeroPathDefine
    {
        public const int EPath = 1;
    }
}
