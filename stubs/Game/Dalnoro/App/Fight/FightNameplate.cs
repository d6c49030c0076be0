// Stand-in for the client's FightNameplate: holds the fields the hot-fix reads.
// Left empty: SetHp (drawing).

namespace Dalnoro.App.Fight
{
    public class FightNameplate
    {
        public void SetHp(long hp, long maxHp)
        { }
    }
}
