namespace Dalnoro.App.Arena
{
    /// <summary>
    /// 达比拉赛程枚举
    /// </summary>
    public enum TopArenaDetailStep
    {
        /// <summary>
        /// 没有赛季
        /// </summary>
        NoOpen = 0,

        /// <summary>
        /// 火热报名中
        /// </summary>
        Score = 1,

        /// <summary>
        /// 16进8-部署
        /// </summary>
        SixteenPrepare = 2,

        /// <summary>
        /// 16进8-投票
        /// </summary>
        SixteenGuess = 3,

        /// <summary>
        /// 8进4-部署
        /// </summary>
        EightPrepare = 4,

        /// <summary>
        /// 8进4-投票
        /// </summary>
        EightGuess = 5,

        /// <summary>
        /// 半决赛-部署
        /// </summary>
        SemifinalPrepare = 6,

        /// <summary>
        /// 半决赛-投票
        /// </summary>
        SemifinalGuess = 7,

        /// <summary>
        /// 冠军赛-部署
        /// </summary>
        FinalPrepare = 8,

        /// <summary>
        /// 冠军赛-投票
        /// </summary>
        FinalGuess = 9,

        /// <summary>
        /// 达比拉赛程结束
        /// </summary>
        Over = 10,
    }
}
