// Stand-in for the client's FightNameplate: holds the fields the hot-fix reads.

namespace Dalnoro.App.Fight
{
    public class FightNameplate
    {
        public void SetHp(object p0, object p1)
        { }
    }
}
