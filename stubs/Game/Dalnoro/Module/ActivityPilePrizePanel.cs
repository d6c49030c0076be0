// Stand-in for the client's ActivityPilePrizePanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
using Dalnoro.App.Activity;
using Dalnoro.Mount;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityPilePrizePanel : BaseActivityPanel
    {
        private ActivityPilePrizeScrollView _scrollView;
        private UILabel _desLabel;
        private ActivityInfo _activityInfo;
        private UILabel _timeLabel;
        private PrefabMount _prefabMount;

        public void Awake()
        {
            ViewParts.Fill(this);
        }

        public void Init(ActivityInfo info)
        {
        }

        public void OnDisable()
        {
        }

        public void RefreshItem()
        {
        }

        public void SetStepShow()
        {
        }

        public void SetUnitPaint()
        {
        }
    }
}
