// Stand-in for the client's ActivityPayPrizePanel: a UI panel; its parts are filled on Awake; while enabled it listens to the
// activity list and the activity pushes (OnGetActivityListInfo, OnServicePushActivityChange).
// Left empty: OnGetActivityListInfo, OnServicePushActivityChange, Refresh (src's patch replaces them whole).
using Dalnoro.App.Activity;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityPayPrizePanel : BaseActivityPanel
    {
        private ActivityPayPrizeSv _sv;
        private UILabel _rechargeLabel;
        private ActivityInfo _activityInfo;

        public void Awake()
        {
            ViewParts.Fill(this);
        }

        public void OnDisable()
        {
            ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
        }

        public void OnEnable()
        {
            ActivityManager.OnGetActivityListInfo += OnGetActivityListInfo;
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
        }

        public void OnGetActivityListInfo()
        {
        }

        public void OnServicePushActivityChange(uint id, bool flag)
        {
        }

        public void Refresh()
        {
        }
    }
}
