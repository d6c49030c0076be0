// Stand-in for the client's ActivityLimitSellPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
using Dalnoro.App.Activity;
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

        public void Init(ActivityInfo info)
        {
        }

        private void SecondsInvoke()
        {
        }
    }
}
