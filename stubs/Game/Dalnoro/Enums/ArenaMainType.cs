// Stand-in for the client's ArenaMainType: the tabs of the arena panel.

namespace Dalnoro.Enums
{
    public static class ArenaMainType
    {
        public const byte Arena = 1;
        public const byte Champion = 2;

        // The rank board of a tab: the champion tab's board, else the arena's (src's rank items tell the two apart).
        public static RankType GetRankType(byte type)
        {
            return type == Champion ? RankType.Champion : RankType.ArenaRank;
        }

        public static string GetTextFixedId(byte type)
        {
            return type == Champion ? "ChampionHelp" : "ArenaHelp";
        }
    }
}
