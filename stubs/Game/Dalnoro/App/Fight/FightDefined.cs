// Stand-in for the client's FightDefined: fight constants.

namespace Dalnoro.App.Fight
{
    public class FightDefined
    {
        public static class FightType
        {
            public const int Task = 1;
        }
    }
}
