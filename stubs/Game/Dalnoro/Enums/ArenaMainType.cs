// Stand-in for the client's ArenaMainType: the tabs of the arena panel.

namespace Dalnoro.Enums
{
    public static class ArenaMainType
    {
        public const byte Arena = 1;
        public const byte Champion = 2;

        public static RankType GetRankType(byte type)
        {
            return default(RankType);
        }

        public static string GetTextFixedId(byte type)
        {
            return type == Champion ? "ChampionHelp" : "ArenaHelp";
        }
    }
}
