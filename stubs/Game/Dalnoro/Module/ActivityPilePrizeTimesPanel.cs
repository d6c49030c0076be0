// Stand-in for the client's ActivityPilePrizeTimesPanel: a UI panel; its parts are filled on Awake, Init keeps the activity it shows (opened as a module, it is given its activity), and its patched methods have plain bodies.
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

        // Opened as a module with its activity.
        public override void Init(object obj = null, bool isResume = false)
        {
            Init(obj as ActivityInfo);
        }
    }
}
