// Stand-in for the client's SceneManager: the current scene's type and info, and the switch back to the main city.
using System;

namespace Dalnoro.App.Scene
{
    public static class SceneManager
    {
        public static int currentType = SceneType.Login;
        public static SceneInfo currentInfo;
        public static event Action<SceneInfo> OnSceneStart;

        public static void GotoMain(object extendData = null)
        {
            currentType = SceneType.MainCity;
            currentInfo = new SceneInfo { extendData = extendData };
            OnSceneStart?.Invoke(currentInfo);
        }
    }
}
