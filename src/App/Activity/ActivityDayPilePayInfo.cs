using Qingame.Sproto;
using Qingame.Utils;
using System;
using Dalnoro.App;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;

namespace Dalnoro.App.Activity
{
    public class ActivityDayPilePayInfo
    {
        /// <summary>
        /// 第几天的累充
        /// </summary>
        public int day;
        /// <summary>
        /// 当天的累充值
        /// </summary>
        public int amount;
        /// <summary>
        /// 累充总值
        /// </summary>
        public int pileAmount;
        /// <summary>
        /// 当天的累充是否完成
        /// </summary>
        public bool isCompleteToDay;
        /// <summary>
        /// 领取时间，如果为空，表示未领取
        /// </summary>
        public DateTime lastTime;
        /// <summary>
        /// 充值完成时间
        /// </summary>
        public DateTime doneTime;
        /// <summary>
        /// 活动的分组
        /// </summary>
        public int group;

    }
}
