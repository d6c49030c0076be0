/*
 * Replaces DeadlyTrainDifficulty.GetDifficultyName so that difficulty bytes beyond the three
 * built-in tiers also get localized names. HotDeadlyTrainManager.GetDifficute returns the six
 * constants declared here, and this switch reads them back. Each case passes a fixed text key to
 * LangDefined.GetText.
 */
using wxb;
using Dalnoro.App.DeadlyTrain;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(DeadlyTrainDifficulty))]
    class HotDeadlyTrainDifficulty
    {
        /// <summary>
        /// C# rejects duplicate case labels, so these six values must differ from Easy, Medium and
        /// Hard for the switch below to compile.
        /// </summary>
        public const byte Normal = 4;

        public const byte nightmare = 5;

        public const byte Purgatory = 6;

        public const byte Death1 = 7;

        public const byte Death2 = 8;

        public const byte Death3 = 9;

        [ReplaceFunction]
        public static string GetDifficultyName(byte difficulty)
        {
            switch (difficulty)
            {
                case DeadlyTrainDifficulty.Easy:
                    return LangDefined.GetText("简单");
                case DeadlyTrainDifficulty.Medium:
                    return LangDefined.GetText("困难");
                case DeadlyTrainDifficulty.Hard:
                    return LangDefined.GetText("地狱");
                case Normal:
                    return LangDefined.GetText("普通");
                case nightmare:
                    return LangDefined.GetText("噩梦");
                case Purgatory:
                    return LangDefined.GetText("炼狱");
                case Death1:
                    return LangDefined.GetText("苦难");
                case Death2:
                    return LangDefined.GetText("折磨");
                case Death3:
                    return LangDefined.GetText("死亡");
            }
            // A byte with no matching case gives an empty name, and GetDifficuteName still formats
            // that empty name with the level number.
            return string.Empty;
        }
    }
}
