using Dalnoro.App.Activity;

namespace Dalnoro.Hotfix {

    partial class HotShopNewActivityPanel {
        /// <summary>
        /// ActivityManager's award event, subscribed while the panel is enabled: an award taken in
        /// the panel's own activity redraws its countdown.
        /// </summary>
        private static void OnGetActivityAwardEvent(uint activityId, uint subId, string type) {
            if (_panel == null || _activityInfo == null || _activityInfo.id != activityId) { return; }
            RefreshTime();
        }
    }
}
