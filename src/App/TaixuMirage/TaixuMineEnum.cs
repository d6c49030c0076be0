namespace Dalnoro.App.TaixuMirage
{
    public enum TaiXuMirageMineFightType
    {
        None = 0,
        /// <summary>
        /// Later members number on implicitly: Slave is 2 and SaveOther is 3.
        /// </summary>
        Escape = 1,
        Slave, //奴役
        SaveOther //驱逐
    }

    public enum TaiXuMirageMineRecordType
    {
        /// <summary>
        /// Implicit numbering runs from 1 to 8, ending with EscapeLose.
        /// </summary>
        SaveWin = 1,//夺回击退
        SaveLose,//夺回失败
        BeSaveWin,//驱逐击退
        SlaveWin,//掠夺胜利
        SlaveLose,//掠夺失败
        BeSlaveWin,//奴役击退
        EscapeWin,//解救
        EscapeLose//逃跑
    }

    public enum TaixuMineLocalStateType
    {
        /// <summary>
        /// Freedom is 0, so an unset value reads as Freedom.
        /// </summary>
        Freedom = 0,//自由态
        SlaveFreedom,//奴役自由态
    }

}
