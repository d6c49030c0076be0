// Stand-in for the client's NewUserGuideController: holds the fields the hot-fix reads.

namespace Dalnoro.App.Guide
{
    public class NewUserGuideController
    {
        public static void Start()
        { }
    }
}
