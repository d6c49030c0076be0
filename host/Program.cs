// The example host: does the client's part on the stand-ins.
// It loads the built hot-fix (Hotfix.dll, beside this program) through the wxb loader, starts LORLALIN.HotFixLoop through
// the client's start sequence (GlobalLogic.StartHotfix), which reads the example guide group, home level, gacha and gacha drop tables
// given as config, and prints what the hot-fix handed the client's managers, steps a few frames answering each server request with an
// empty success (the stand-in server holds no game; the quest list gets its two lists, empty), opens one screen and prints what it shows, then quits and shuts the hot-fix down as the engine does. The hot-fix's own log lines (Debug)
// come out as they happen. Run: dotnet run --project host/Host.csproj [-- ModuleName]
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Fight;
using Dalnoro.App.Gacha;
using Dalnoro.App.Guide;
using Dalnoro.App.Net;
using Dalnoro.App.Quest;
using Dalnoro.App.Notify;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Qingame.Sproto;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        const int Frames = 10;
        const float FrameTime = 1f / 30f;
        // The screen opened when none is named: shown at sign-in when the user agreement has changed, before the main scene.
        const string DefaultScreen = "UserAgreementUpdatePanel";

        static int failures;

        // The example's tables, given as config XML as the client's config files are. The guide group table: the function guide
        // groups 501 to 530, for which GuideManager asks the hot-fix at start.
        const uint FirstGuideGroup = 501, LastGuideGroup = 530;
        // The home level table (level, score it needs, coin cap, coins per step, rooms), which src's HomeworldManager reads every second.
        const string HomeLevels = "<root><row level=\"1\" score=\"0\" maxNum=\"100\" awardNum=\"5\" roomNum=\"1\"/>"
            + "<row level=\"2\" score=\"100\" maxNum=\"200\" awardNum=\"8\" roomNum=\"2\"/>"
            + "<row level=\"3\" score=\"300\" maxNum=\"400\" awardNum=\"12\" roomNum=\"3\"/></root>";
        // The gacha table (the general, the senior and the points pool, each with a daily free draw) and its drop table.
        static readonly byte[] GachaPools = { 1, 2, 4 };
        const string GachaDrops = "<root><row id=\"1\" groupId=\"1\" type=\"5\" itemId=\"9\" number=\"10\"/>"
            + "<row id=\"2\" groupId=\"1\" type=\"1\" itemId=\"7001\" number=\"1\"/></root>";

        public static int Main(string[] args)
        {
            string screen = args.Length > 0 ? args[0] : DefaultScreen;
            Assembly hotfix = null;
            IGameHotFixInterface loop = null;

            bool started = Run("1. load the hot-fix through the wxb loader", () =>
            {
                hotfix = Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, "Hotfix.dll"));
                List<string> problems = wxb.HotfixLoader.Load(hotfix);
                Console.WriteLine("loaded " + hotfix.FullName + "; problems (patches the client stand-in lacks): " + problems.Count);
            });
            started = started && Run("2. create LORLALIN.HotFixLoop and start it as the client does (GlobalLogic.StartHotfix)", () =>
            {
                loop = (IGameHotFixInterface)Activator.CreateInstance(hotfix.GetType("LORLALIN.HotFixLoop", true));
                string groups = "";
                for (uint id = FirstGuideGroup; id <= LastGuideGroup; id++)
                {
                    groups += "<row id=\"" + id + "\"/>";
                }
                DefinedManager.xmls[NewGuideGroupsDefined.Table] = "<root>" + groups + "</root>";
                DefinedManager.xmls[HomeworldDefined.LevelTable] = HomeLevels;
                string pools = "";
                foreach (byte type in GachaPools)
                {
                    pools += "<row gachaType=\"" + type + "\" freeTime=\"1\"/>";
                }
                DefinedManager.xmls[GachaDefined.Table] = "<root>" + pools + "</root>";
                DefinedManager.xmls[GachaDefined.DropTable] = GachaDrops;
                GlobalLogic.StartHotfix(loop);
                var guides = (System.Collections.IList)ClassPrivateTool.GetStaticNoPublicField(typeof(GuideManager), "_mainCityFuncGuideMap");
                Console.WriteLine("handed back: " + ActivityManager.handlerCount + " activity handlers, " + NotifyManager.handlerCount
                    + " notify handlers, " + FightManager.hotfixHandlers.Count + " fight handlers, " + guides.Count + " function guides, "
                    + ((System.Collections.IList)ClassPrivateTool.GetPrivateField(GachaDefined.GetInstance(), "_gachaDropList")).Count
                    + " gacha drops read; read from config: " + NewGuideGroupsDefined.GetInstance().groups.Count + " guide groups, "
                    + HomeworldDefined.GetInstance().levelList.Count + " home levels, " + GachaDefined.GetInstance().list.Count + " gacha pools");
            });
            if (started)
            {
                Run("3. step " + Frames + " frames", () =>
                {
                    for (int i = 0; i < Frames; i++)
                    {
                        EngineLoop.Step(FrameTime);
                        loop.Update();
                        AnswerRequests();
                    }
                    Console.WriteLine("time " + Time.time.ToString("0.000") + " s, frame " + Time.frameCount);
                    foreach (byte type in GachaPools)
                    {
                        GachaInfo pool = GachaManager.GetGachaInfo(type);
                        Console.WriteLine("gacha pool " + type + ": " + (pool.isFreeOnce ? "a free draw" : "no free draw") + ", drawn " + pool.Times + " times");
                    }
                });
                Run("4. open " + screen, () => ShowScreen(screen));
                Run("5. WireBreakingAndReDrawing", () =>
                {
                    loop.WireBreakingAndReDrawing();
                    AnswerRequests();
                });
                Run("5. OnApplicationQuit, OnDestroy", () =>
                {
                    loop.OnApplicationQuit();
                    loop.OnDestroy();
                });
            }
            if (hotfix != null)
            {
                Run("5. release the hot-fix", () => wxb.HotfixLoader.Release());
            }
            Console.WriteLine(failures == 0 ? "host: done, no exception" : "host: " + failures + " step(s) failed");
            return failures == 0 ? 0 : 1;
        }

        // Runs one step; an exception is printed with its place and counted, and the run goes on where it can.
        static bool Run(string step, Action action)
        {
            Console.WriteLine("== " + step);
            try
            {
                action();
                return true;
            }
            catch (Exception e)
            {
                failures++;
                Console.WriteLine("host: step failed: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e));
                return false;
            }
        }

        // The host's side of the connection: each request the hot-fix sent gets an empty success, but the quest list, which gets
        // a player with no quest started (its two lists, empty). An exception in the hot-fix's handling of one answer is printed and
        // counted, and the other requests are still answered.
        static void AnswerRequests()
        {
            foreach (SocketConnection.Request request in SocketConnection.Pending.ToArray())
            {
                bool quests = request.Command == QuestManager.ListCommand;
                Console.WriteLine("request #" + request.Session + " " + request.Command + " " + request.Table
                    + (quests ? " -> success: no quest started (QuestStatusList and ProcessStatusList empty)" : " -> empty success"));
                try
                {
                    SocketConnection.Answer(request, new SpRpcResult(quests
                        ? new SpTable("QuestStatusList", new SpList<SpObject>(new SpObject[0]), "ProcessStatusList", new SpList<SpObject>(new SpObject[0]))
                        : new SpObject()));
                }
                catch (Exception e)
                {
                    failures++;
                    Console.WriteLine("host: answer to #" + request.Session + " failed: " + e);
                }
            }
        }

        static void ShowScreen(string screen)
        {
            int tips = UIManager.ShownFloatTips.Count;
            int alerts = UIManager.ShownAlerts.Count;
            UIManager.ShowModule(screen);
            EngineLoop.Step(FrameTime);
            AnswerRequests();
            UIModuleProxy module = UIManager.GetModule(screen);
            if (module == null)
            {
                Console.WriteLine(screen + ": closed itself on opening");
                return;
            }
            HotfixPanel view = module.GetComponent<HotfixPanel>();
            Console.WriteLine(screen + " (" + (view != null && view.panel != null ? view.panel.GetType().FullName : "no hot-fix panel")
                + "), " + (module.gameObject.activeInHierarchy ? "shown" : "hidden") + ", what it shows:");
            PrintTree(module.transform, "  ");
            for (int i = tips; i < UIManager.ShownFloatTips.Count; i++)
            {
                Console.WriteLine("  float tip: " + UIManager.ShownFloatTips[i]);
            }
            for (int i = alerts; i < UIManager.ShownAlerts.Count; i++)
            {
                Console.WriteLine("  alert " + UIManager.ShownAlerts[i].Key + ": " + UIManager.ShownAlerts[i].Value.message);
            }
        }

        // Each child: its name, components, whether hidden, and a label's text.
        static void PrintTree(Transform parent, string indent)
        {
            foreach (Transform child in parent)
            {
                List<string> parts = new List<string>();
                foreach (Component c in child.gameObject.GetComponents<Component>())
                {
                    if (!(c is Transform))
                    {
                        parts.Add(c.GetType().Name);
                    }
                }
                string line = indent + child.name + (parts.Count > 0 ? " [" + string.Join(", ", parts) + "]" : "");
                if (!child.gameObject.activeSelf)
                {
                    line += " (hidden)";
                }
                foreach (UILabel label in child.gameObject.GetComponents<UILabel>())
                {
                    line += " \"" + label.text + "\"";
                }
                Console.WriteLine(line);
                PrintTree(child, indent + "  ");
            }
        }
    }
}
