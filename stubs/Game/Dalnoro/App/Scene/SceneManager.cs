// Stand-in for the client's SceneManager: the current scene's type and info, the switch to a fight and back to the main city,
// and back to the login scene after a logout.
using System;
using Dalnoro.App.Fight;
using UnityEngine;

namespace Dalnoro.App.Scene
{
    public static class SceneManager
    {
        public static int currentType = SceneType.Login;
        public static SceneInfo currentInfo;
        public static event Action<SceneInfo> OnSceneStart;

        // A fight: the hot-fix (once started) adds its scenes to preload and, when it takes the scene for a fight
        // scene, its parts of the fight scene; nothing is drawn.
        public static void GotoFight(SceneFightInfo info)
        {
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
            currentType = SceneType.Login;
            currentInfo = new SceneInfo();
        }

        public static void GotoMain(object extendData = null)
        {
            bool isFight = currentType == SceneType.FIGHT;
            currentType = SceneType.MainCity;
            currentInfo = new SceneInfo { extendData = extendData };
            OnSceneStart?.Invoke(currentInfo);
            if (isFight)
            {
                FightManager.LeaveFight();
            }
        }
    }
}
