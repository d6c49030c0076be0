// Stand-in for the client's GlobalLogic: holds what it is given, the client's start sequence of the hot-fix with the reading of
// its tables (from the config files the host gave DefinedManager), and what a later login runs again. The client starts in its
// login scene: its LoginScene is made once, at the first start, and lives for the client's run. The start and each later login
// ask the server for the player's quests and heroes.
using System.Collections;
using Dalnoro.App.Activity;
using Dalnoro.App.Fight;
using Dalnoro.App.Gacha;
using Dalnoro.App.Guide;
using Dalnoro.App.Login;
using Dalnoro.App.Notify;
using Dalnoro.App.Property;
using Dalnoro.App.Quest;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using UnityEngine;

namespace Dalnoro.App
{
    public class GlobalLogic
    {
        public static object initHotfix;
        // The hot-fix's entry, once started; the client's managers ask it where the client does.
        public static IGameHotFixInterface hotfix;
        // The client's login scene.
        private static LoginScene _loginScene;

        // Stand-in only: the host hands over the hot-fix's loop once, and the client's start sequence runs through it.
        public static void StartHotfix(IGameHotFixInterface loop)
        {
            hotfix = loop;
            if (_loginScene == null)
            {
                _loginScene = new GameObject("LoginScene").AddComponent<LoginScene>();
            }
            loop.Start();
            ReadTables();
            loop.InitAppHandler(true);
            loop.InitAppInvoke();
            loop.SetChannelStatistics(new Hashtable());
            ActivityManager.InitializeHandlers(loop);
            FightManager.InitializeHandlers(loop);
            NotifyManager.InitializeHandlers(loop);
            GuideManager.InitializeFuncGuides(loop);
            GachaManager.Initialize();
            QuestManager.RequestQuestList();
            HeroManager.ReqInitialize();
            loop.EnterMainSceneInvoke(true);
        }

        // A later login (after the hot-fix's ReLogining): its per-login set-up runs again, and the client asks the server again
        // for the activity list, the notify init, the draw pools' state, the quests and the heroes.
        public static void OnGameLogin()
        {
            if (hotfix == null)
            {
                return;
            }
            hotfix.InitAppHandler(false);
            ActivityManager.RequestActivityList();
            NotifyManager.RequestInit();
            GachaManager.Initialize();
            QuestManager.RequestQuestList();
            HeroManager.ReqInitialize();
            hotfix.EnterMainSceneInvoke(false);
        }

        // The client's tables, each read from the config the host gave (by the table's file name) through its own reader.
        private static void ReadTables()
        {
            // Tables read whole.
            DefinedManager.Read(GachaDefined.DropTable, GachaDefined.GetInstance().InitialzieDrop);
            // Tables of rows.
        }
    }
}
