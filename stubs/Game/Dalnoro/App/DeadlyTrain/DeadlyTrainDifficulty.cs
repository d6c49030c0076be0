// Stand-in for the client's DeadlyTrainDifficulty: holds the fields the hot-fix reads.
// Left empty: GetDifficultyName (src's patch replaces it whole).

namespace Dalnoro.App.DeadlyTrain
{
    public class DeadlyTrainDifficulty
    {
        public static string GetDifficultyName(byte difficulty)
        { return default; }
        public const byte Easy = 1;
        public const byte Hard = 3;
        public const byte Medium = 2;
    }
}
