// Stand-in for the client's HeroPathDefine: its path kinds (src names only Dream and shows no number).

namespace Dalnoro.App
{
    public static class HeroPathDefine
    {
        public enum EPath
        {
            Dream,
        }
    }
}
