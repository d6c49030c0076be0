// Stand-in for the client's GlobalLogic: holds what it is given.

namespace Dalnoro.App
{
    public class GlobalLogic
    {
        public static object initHotfix;
    }
}
