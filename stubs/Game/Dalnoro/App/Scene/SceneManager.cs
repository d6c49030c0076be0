// Stand-in for the client's SceneManager: the current scene's type and info, the switch to a fight and back to the main city,
// and back to the login scene after a logout. The main city is loaded by its MainCityLoader, and is its scene, MainCityScene (made on entering it, dropped on leaving
// it), which shows the main city's screens. Entering the game closes the login scene's screens; going back to the login closes
// every screen shown in the game.
using System;
using Dalnoro.App.Fight;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.App.Scene
{
    public static class SceneManager
    {
        public static int currentType = SceneType.Login;
        public static SceneInfo currentInfo;
        public static event Action<SceneInfo> OnSceneStart;

        // The login scene's screens.
        private static readonly string[] LoginScreens = new string[] { "EnterLoginPanel", "LoginBar", "ServerListPanel" };
        // The main city's scene while it is the current one.
        private static MainCityScene _mainCity;

        // A fight: the hot-fix (once started) adds its scenes to preload and, when it takes the scene for a fight
        // scene, its parts of the fight scene; nothing is drawn.
        public static void GotoFight(SceneFightInfo info)
        {
            DropMainCity();
            currentType = SceneType.FIGHT;
            currentInfo = new SceneInfo { extendData = info };
            GlobalLogic.hotfix?.AddPreloadScene();
            if (GlobalLogic.hotfix != null && GlobalLogic.hotfix.IsFightScene(currentType))
            {
                GameObject go = new GameObject("FightScene");
                go.AddComponent<FightScene>();
                GlobalLogic.hotfix.AddHotfixFightScene(go);
            }
            OnSceneStart?.Invoke(currentInfo);
        }

        // Back to the login scene after a logout (its LoginScene lives for the client's run).
        public static void GotoLogin()
        {
            foreach (UIModuleProxy module in UIManager.GetModuleList())
            {
                UIManager.HideModule(module.gameObject.name);
            }
            DropMainCity();
            currentType = SceneType.Login;
            currentInfo = new SceneInfo();
        }

        public static void GotoMain(object extendData = null)
        {
            bool isFight = currentType == SceneType.FIGHT;
            if (currentType == SceneType.Login)
            {
                foreach (string screen in LoginScreens)
                {
                    UIManager.HideModule(screen);
                }
            }
            DropMainCity();
            currentType = SceneType.MainCity;
            currentInfo = new SceneInfo { extendData = extendData };
            new MainCityLoader().Load(currentInfo);
            _mainCity = new GameObject("MainCityScene").AddComponent<MainCityScene>();
            OnSceneStart?.Invoke(currentInfo);
            if (isFight)
            {
                FightManager.LeaveFight();
            }
        }

        private static void DropMainCity()
        {
            if (_mainCity != null)
            {
                UnityEngine.Object.Destroy(_mainCity.gameObject);
                _mainCity = null;
            }
        }
    }
}
