/*
 * Holds mail subtype codes as static int fields; because they are not const, they are read at run
 * time and cannot serve as switch case labels.
 */
namespace Dalnoro.Enum
{
    public class HotfixMailSubType
    {
        public static int FairArena = 236;
        public static int ItemOutDate = 140;
        public static int BirthDay = 291;
        public static int SixThroneSelf=293;
        public static int SixThrone=294;

        public static int ActivityFostering=305;

        public static int SixThroneDayRank=323;
    }
}
