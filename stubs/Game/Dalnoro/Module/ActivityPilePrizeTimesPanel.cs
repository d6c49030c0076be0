// Stand-in for the client's ActivityPilePrizeTimesPanel: a UI panel; its parts are filled on Awake, Init keeps the activity it shows, and its patched methods have plain bodies.
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Mount;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityPilePrizeTimesPanel : BasePanel
    {
        private ActivityPilePrizeTimesScrollView _scrollView;
        private ActivityInfo _activityInfo;
        private PrefabMount _prefabMount;

        public void Awake()
        {
            ViewParts.Fill(this);
        }

        public void Init(ActivityInfo info)
        {
            _activityInfo = info;
        }
    }
}
