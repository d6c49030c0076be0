// Stand-in for the client's HeroGetUnit: holds the fields the hot-fix reads.

namespace Dalnoro.App.Property
{
    public class HeroGetUnit
    {
        public object animator;
        public void Idle()
        { }
        public void Initialize()
        { }
        public void Skill(object p0, object p1)
        { }
    }
}
