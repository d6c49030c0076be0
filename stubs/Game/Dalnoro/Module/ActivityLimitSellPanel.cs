// Stand-in for the client's ActivityLimitSellPanel: a UI panel; its parts are filled on Awake; SecondsInvoke writes the time left
// until the activity ends in its time label.
// Left empty: Init (src's patch replaces it whole).
using Dalnoro.App.Activity;
using Dalnoro.App.TimeDate;
using Dalnoro.Mount;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityLimitSellPanel : BaseActivityPanel
    {
        private UILabel _desLabel;
        private Transform _tabBar;
        private PrefabMount _prefabMount;
        private UILabel _timeLabel;
        private ActivityInfo _activityInfo;

        public void Awake()
        {
            ViewParts.Fill(this);
        }

        public override void Init(ActivityInfo info)
        {
        }

        private void SecondsInvoke()
        {
            if (activityInfo != null)
            {
                _timeLabel.text = TimeUtil.Format((long)(activityInfo.endTime - TimeManager.GetServerLocalDateTime()).TotalSeconds, true, true);
            }
        }
    }
}
