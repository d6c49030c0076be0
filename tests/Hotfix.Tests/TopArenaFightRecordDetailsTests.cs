/*
 * Sets up a top arena week that opens today and puts replay 71 in a temporary folder used as the
 * replay host, then loads the hot-fix. The test fetches that replay through the hot-fix's replay
 * manager, called by reflection, and answers the record list with one record for it. It then
 * clicks that record's details button and checks that the opponent's title and honor show. Dispose
 * undoes every global setting the constructor and test change, and deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Dalnoro.App;
using Dalnoro.App.Arena;
using Dalnoro.App.Net;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using LORLALIN;
using Qingame.Sproto;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    // The top arena's fight records, in a week the arena is open: a record against player 990501 (title 7, honor 8)
    // whose replay (71) the client has downloaded, opened in its details.
    public class TopArenaFightRecordDetailsTests : ServerTestBase, IDisposable
    {
        const string Replay = "{\"sceneId\": 4, \"records\": [{\"a\": 1, \"e\": 1, \"f\": 990501, \"h\": 11},"
            + " {\"a\": 1, \"f\": 990502, \"h\": 12}, {\"a\": 3, \"b\": 990501}]}";
        const uint TopArena = 1000;
        static readonly Type Vcr = Type.GetType("Dalnoro.App.HotfixVcrManager, Hotfix");
        readonly HotFixLoop loop = new HotFixLoop();
        /// <summary>
        /// Each test instance gets its own folder; Dispose deletes it with its contents.
        /// </summary>
        readonly string folder = Directory.CreateTempSubdirectory().FullName;

        public TopArenaFightRecordDetailsTests()
        {
            File.WriteAllText(Path.Combine(folder, "r71.json"), Replay);
            DateTime today = Dalnoro.App.TimeDate.TimeManager.GetServerLocalDateTime();
            // The host is the folder's file URI with a trailing slash, so a relative path such as
            // "r71.json" resolves inside the folder. The match start is today's server-local date
            // at 0:00.
            DefinedManager.xmls[ProjectDefined.Table] = "<project><system vcrUpLoadHost='" + new Uri(folder + "/")
                + "'/><topArena matchStartTime='" + today.Year + "," + today.Month + "," + today.Day + ",0,0,0'/></project>";
            DefinedManager.xmls[FuncOpenTipsDefined.Table] = "<root><row id='" + TopArena + "'/></root>";
            // Pending is cleared before and after the start, so Answer's Single sees only requests
            // sent by the test.
            SocketConnection.Pending.Clear();
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            GlobalLogic.StartHotfix(loop);
            SocketConnection.Pending.Clear();
        }

        public void Dispose()
        {
            UIManager.HideModule("TopArenaFightRecordPanel");
            EngineLoop.Step(0f);
            Vcr.GetMethod("Reset").Invoke(null, null);
            // Re-reading an empty topArena section drops the start time this config set.
            ProjectDefined.GetInstance().Initialize("<topArena/>");
            ProjectDefined.GetInstance().vcrUpLoadHost = "";
            DefinedManager.xmls.Remove(ProjectDefined.Table);
            DefinedManager.xmls.Remove(FuncOpenTipsDefined.Table);
            FuncOpenTipsDefined.GetInstance().funcMap.Remove(TopArena);
            HotfixArenaManager.topArenaHandler.Reset();
            loop.OnDestroy();
            wxb.HotfixLoader.Release();
            GlobalLogic.hotfix = null;
            SocketConnection.Pending.Clear();
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Searches all descendants depth first, but not parent itself. An inactive match is not
        /// counted, yet its own children are still searched.
        /// </summary>
        static bool Shows(Transform parent, string name)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform child = parent.GetChild(i);
                if ((child.name == name && child.gameObject.activeSelf) || Shows(child, name))
                {
                    return true;
                }
            }
            return false;
        }

        [Fact]
        public void TheOpponentsTitleAndHonorAreShownInTheRecordsDetails()
        {
            // Asks for replay 71. Answering c3210 with the file name and stepping the engine once
            // lets the downloaded replay be read.
            Vcr.GetMethod("TryToGetFightLogInfo").Invoke(null, new object[] { 71u, null, true });
            Answer("c3210", new SpTable("path", "r71.json"));
            EngineLoop.Step(0f);

            UIManager.ShowModule("TopArenaFightRecordPanel");
            // The record's RecordId "71" ties it to the replay fetched above.
            Answer("c4162", new SpTable("Array", List(
                new SpTable("UserId", 990501, "Nickname", "rival", "RecordId", "71", "TitleId", 7, "HonorId", 8))));
            Transform panel = UIManager.GetModule("TopArenaFightRecordPanel").transform;
            GameObject detail = panel.Find("Scroll View/Grid").GetChild(0).Find("DetailBtn").gameObject;
            UIEventListener.Get(detail).onClick(detail);

            Transform details = panel.Find("TopArenaFightRecordDetailsPanel");
            // The title and honor ids 7 and 8 are looked for as the names of shown objects.
            Assert.True(Shows(details, "7"));
            Assert.True(Shows(details, "8"));
        }
    }
}
