// Stand-in for the client's IGameHotFixActivityPanelInterface: a hot-fix page of an activity, given its ActivityInfo.
using Dalnoro.App.Activity;

namespace Dalnoro.Hotfix
{
    public class IGameHotFixActivityPanelInterface : IGameHotFixItemInterface
    {
        public ActivityInfo activityInfo;
    }
}
