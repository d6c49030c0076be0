// Stand-in for the client's tribe-war message types: the fight kinds the hot-fix names.
namespace Proto
{
    public static class TribeWar
    {
        public static class Types
        {
            public enum FightType
            {
                TYPE_NONE
            }
        }
    }
}
