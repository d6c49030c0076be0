// Stand-in for the client's ActivityPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
using Dalnoro.App.Activity;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityPanel : BasePanel
    {
        private UIDynamicLoader _bgDynamic;
        private ActivityCenterGroup _activityCenterGroup;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public BaseActivityPanel ChildPanelOper(ActivityInfo info)
        {
            return default;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
        }

        private void SelectItem(ActivityTabItem arg0)
        {
        }
    }
}
