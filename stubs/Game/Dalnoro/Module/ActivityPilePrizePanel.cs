// Stand-in for the client's ActivityPilePrizePanel: a UI panel; its parts are filled on Awake; Init keeps the activity and shows
// its list, rounds and title (RefreshItem, SetStepShow, SetUnitPaint).
// Left empty: RefreshItem, SetStepShow, SetUnitPaint (src's patch replaces them whole); OnDisable (the client's own event hooks:
// src reads nothing it sets).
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

        public override void Init(ActivityInfo info)
        {
            BaseInit(info);
            _activityInfo = info;
            RefreshItem();
            SetStepShow();
            SetUnitPaint();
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
