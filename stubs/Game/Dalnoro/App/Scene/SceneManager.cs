// Stand-in for the client's SceneManager: the current scene's type and info, the switch to a fight or a replay and back
// to the main city, and back to the login scene after a logout. The main city is loaded by its MainCityLoader, and is its
// scene, MainCityScene, which shows the main city's screens; a fight's scene is FightScene, a replay's VcrFightScene (each
// made on entering it, dropped on leaving it). Entering the game closes the login scene's screens; going back to the login
// drops the queued popups and closes every screen shown in the game.
using System;
using Dalnoro.App.Fight;
using Dalnoro.App.Popup;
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
        // The current scene's behaviour (the main city's, a fight's or a replay's), dropped on leaving it.
        private static MonoBehaviour _scene;

        // A fight: the hot-fix (once started) adds its scenes to preload and, when it takes the scene for a fight
        // scene, its parts of the fight scene; nothing is drawn.
        public static void GotoFight(SceneFightInfo info)
        {
            GotoFight<FightScene>(SceneType.FIGHT, info);
        }

        // A replay (VcrManager.TpVcrScene), the same way: its scene plays the replay.
        public static void GotoVcrFight(SceneFightInfo info)
        {
            GotoFight<VcrFightScene>(SceneType.VcrHudie, info);
        }

        private static void GotoFight<T>(int type, SceneFightInfo info) where T : MonoBehaviour
        {
            DropScene();
            currentType = type;
            currentInfo = new SceneInfo { extendData = info };
            GlobalLogic.hotfix?.AddPreloadScene();
            if (GlobalLogic.hotfix != null && GlobalLogic.hotfix.IsFightScene(currentType))
            {
                GameObject go = new GameObject(typeof(T).Name);
                _scene = go.AddComponent<T>();
                GlobalLogic.hotfix.AddHotfixFightScene(go);
            }
            OnSceneStart?.Invoke(currentInfo);
        }

        // Back to the login scene after a logout (its LoginScene lives for the client's run): the queued popups and
        // messages are dropped, so that closing the shown one shows none.
        public static void GotoLogin()
        {
            PopupManager.modelList.Clear();
            PopupManager.isPopup = false;
            QueueManager.lines.Clear();
            foreach (UIModuleProxy module in UIManager.GetModuleList())
            {
                UIManager.HideModule(module.gameObject.name);
            }
            DropScene();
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
            DropScene();
            currentType = SceneType.MainCity;
            currentInfo = new SceneInfo { extendData = extendData };
            new MainCityLoader().Load(currentInfo);
            _scene = new GameObject("MainCityScene").AddComponent<MainCityScene>();
            OnSceneStart?.Invoke(currentInfo);
            if (isFight)
            {
                FightManager.LeaveFight();
            }
        }

        private static void DropScene()
        {
            if (_scene != null)
            {
                UnityEngine.Object.Destroy(_scene.gameObject);
                _scene = null;
            }
        }
    }
}
