using Dalnoro.App.Activity;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    /// <summary>
    /// Hosts the hot-fix activity page named like its GameObject (a clone's "(Clone)" left out), made
    /// on the first Init, and hands it the ActivityInfo; the page is in panel.
    /// </summary>
    public class HotfixActivityUsualPanel : HotfixItem
    {
        // The activity shown; its pages write a refreshed info back here by reflection.
        private ActivityInfo _activityInfo;

        public void Init(ActivityInfo info)
        {
            _activityInfo = info;
            if (panel == null)
            {
                InitWithHotfixName(gameObject.name.Replace("(Clone)", "").Trim());
            }
            if (panel != null)
            {
                panel.Init(info);
            }
        }
    }
}
