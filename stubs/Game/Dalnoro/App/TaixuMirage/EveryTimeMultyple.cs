// Stand-in for the client's EveryTimeMultyple: time multiples.

namespace Dalnoro.App.TaixuMirage
{
    public static class EveryTimeMultyple
    {
        public const int dayToSec = 24 * 60 * 60;
    }
}
