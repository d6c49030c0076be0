// Stand-in for the client's entry of a mirage fight's monster health list: one monster's health now and at most.

namespace Dalnoro.App.TaixuMirage
{
    public class TaixuMirageMonsterHp
    {
        public long hp;
        public long hpMax;
    }
}
