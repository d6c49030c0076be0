// Stand-in for the client's own top-arena state: score, rank, free tries and cool-downs, as the server reports them.
using System;

namespace Dalnoro.App.Arena
{
    public class TopArenaPersonalInfo
    {
        public uint[] UserId;
        public uint[] ScoreArr;
        public int Score;
        public int Rank;
        public int LastRank;
        public int FreeTimes;
        public int TotalChallengeCD;
        public DateTime FreeCD;
        public DateTime RefreshTime;
        public DateTime GetAwardTime;
        public DateTime LastChallengeTime;

        // Forgets everything (the data has not been received).
        public void Init()
        {
            UserId = null;
            ScoreArr = null;
            Score = Rank = LastRank = FreeTimes = TotalChallengeCD = 0;
            FreeCD = RefreshTime = GetAwardTime = LastChallengeTime = default(DateTime);
        }

        public bool HasData()
        {
            return UserId != null;
        }

        public uint GetOtherScore(int index)
        {
            return ScoreArr != null && index >= 0 && index < ScoreArr.Length ? ScoreArr[index] : 0;
        }
    }
}
