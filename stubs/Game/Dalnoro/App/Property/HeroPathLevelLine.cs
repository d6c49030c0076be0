// Stand-in for the client's HeroPathLevelLine: holds the fields the hot-fix reads.
// Left empty: Lock, Passed, Play (drawing of the line).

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
