// Stand-in for the client's DailyChallengeRecordInfo: the best record of a daily challenge.

namespace Dalnoro.App.DailyChallenge
{
    public class DailyChallengeRecordInfo
    {
        public int sectionId;
        public uint levelId;
        public uint score;
        public int round;
        public long time;
    }
}
