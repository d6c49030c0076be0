// Stand-in for the client's ActivityPayPrizePanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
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
        }

        public void OnEnable()
        {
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
