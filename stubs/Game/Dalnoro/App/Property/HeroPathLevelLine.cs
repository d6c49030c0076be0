// Stand-in for the client's HeroPathLevelLine: holds the fields the hot-fix reads.

namespace Dalnoro.App.Property
{
    public class HeroPathLevelLine
    {
        public void Lock()
        { }
        public void Passed()
        { }
        public void Play()
        { }
    }
}
