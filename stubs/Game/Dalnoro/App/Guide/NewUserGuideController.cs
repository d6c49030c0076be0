// Stand-in for the client's NewUserGuideController: the new player's opening guide.
// Left empty: Start (the opening's scenes, dialogs and camera).

namespace Dalnoro.App.Guide
{
    public class NewUserGuideController
    {
        public static void Start()
        { }
    }
}
