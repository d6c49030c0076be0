/*
 * Bundles an activity's info with a list of its pile-prize entries and a list of unsigned IDs;
 * both lists start empty, so neither is null by default.
 */
using System.Collections.Generic;
using Qingame.Utils;
using Dalnoro.App.Activity;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Channel;
using Dalnoro.Defined;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class ActivityCarnivalPanel3Info
    {
        public Dalnoro.App.Activity.ActivityInfo activityInfo;
        public List<Dalnoro.App.Activity.PilePrizeInfo> list = new List<App.Activity.PilePrizeInfo>();
        //排除子活动对应的ID表
        public List<uint> getSubList = new List<uint>();
    }
}
