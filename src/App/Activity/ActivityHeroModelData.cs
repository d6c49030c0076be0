/*
 * Plain data holder for one hero-draw activity, pairing its ActivityInfo with draw and ranking
 * progress plus two flags for showing the view.
 */
using Qingame.Sproto;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.App.Activity
{
    public class ActivityHeroModelData
    {
        public ActivityInfo activityInfo; // 活动信息
        public int drawCount;             // 手动抽卡数
        public uint maxRank;              // 毕生最好名次
        public bool hasGet;               // 今天是否领取下方第一个奖励
        public bool needShow;             // 拓展属性备用，标记是否需要显示界面，界面如果在显示，则自动弹出抽卡动画
        public bool needShowWindow;       // true显示大界面，false只显示抽卡动画
    }
}
