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
        public void Init(ActivityInfo info)
        {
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
