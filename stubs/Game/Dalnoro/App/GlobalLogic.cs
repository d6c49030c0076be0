// Stand-in for the client's GlobalLogic: holds what it is given, and the client's start sequence of the hot-fix.
using System.Collections;
using Dalnoro.App.Activity;
using Dalnoro.App.Fight;
using Dalnoro.App.Guide;
using Dalnoro.App.Notify;
using Dalnoro.Hotfix;

namespace Dalnoro.App
{
    public class GlobalLogic
    {
        public static object initHotfix;
        // The hot-fix's entry, once started; the client's managers ask it where the client does.
        public static IGameHotFixInterface hotfix;

        // Stand-in only: the host hands over the hot-fix's loop once, and the client's start sequence runs through it.
        public static void StartHotfix(IGameHotFixInterface loop)
        {
            hotfix = loop;
            loop.Start();
            loop.InitAppHandler(true);
            loop.InitAppInvoke();
            loop.SetChannelStatistics(new Hashtable());
            ActivityManager.InitializeHandlers(loop);
            FightManager.InitializeHandlers(loop);
            NotifyManager.InitializeHandlers(loop);
            GuideManager.InitializeFuncGuides(loop);
            loop.EnterMainSceneInvoke(true);
        }
    }
}
