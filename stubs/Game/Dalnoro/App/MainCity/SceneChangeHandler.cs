// Stand-in for the client's scene-change handler: opening the world panel after a change waits one frame.
using System.Collections;

namespace Dalnoro.App.MainCity
{
    public class SceneChangeHandler
    {
        private IEnumerator OpenWorldPanelLater()
        {
            yield return null;
        }
    }
}
