using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Dalnoro.App;
using Dalnoro.App.Net;
using Dalnoro.App.Scene;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using LORLALIN;
using Qingame.Sproto;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    // A replay asked for by its id: the server answers its file's path (c3210), read from the project config's
    // vcrUpLoadHost, here a folder of this machine.
    public class ReplayTests : IDisposable
    {
        // A fight of player 501 (the member's side, power 3200) against player 502, won by 501: the decoder's records, the
        // players' units (1: f the user, h the hero), src's players' info (33) and the result (3: b the winner).
        const string Replay = "{\"sceneId\": 4, \"records\": [{\"a\": 1, \"e\": 1, \"f\": 501, \"h\": 11},"
            + " {\"a\": 1, \"f\": 502, \"h\": 12}, {\"a\": 33, \"b\": 501, \"g\": \"{FightPower:3200}\"},"
            + " {\"a\": 3, \"b\": 501}]}";
        // src's replay cache and download queue (internal to the hot-fix).
        static readonly Type Vcr = Type.GetType("Dalnoro.App.HotfixVcrManager, Hotfix");
        readonly HotFixLoop loop = new HotFixLoop();
        readonly string folder = Directory.CreateTempSubdirectory().FullName;
        readonly int sceneType = SceneManager.currentType;

        public ReplayTests()
        {
            File.WriteAllText(Path.Combine(folder, "r1.json"), Replay);
            string host = new Uri(folder + "/").ToString();
            DefinedManager.xmls[ProjectDefined.Table] = "<project><system vcrUpLoadHost='" + host + "'/></project>";
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            GlobalLogic.StartHotfix(loop);
            SocketConnection.Pending.Clear();
        }

        public void Dispose()
        {
            UIManager.HideModule("AdventureResultPanel");
            Call("Reset");
            SocketConnection.Pending.Clear();
            SceneManager.currentType = sceneType;
            loop.OnDestroy();
            wxb.HotfixLoader.Release();
            GlobalLogic.hotfix = null;
            DefinedManager.xmls.Remove(ProjectDefined.Table);
            ProjectDefined.GetInstance().vcrUpLoadHost = "";
            Directory.Delete(folder, true);
        }

        static object Call(string method, params object[] args)
        {
            return Vcr.GetMethod(method).Invoke(null, args);
        }

        // src asks for the replay (TryToGetFightLogInfo), the client downloads it (a coroutine, on the next frame) and
        // decodes it; then src's cache holds it.
        static FightLogInfoTemp Download(uint id, string path)
        {
            Call("TryToGetFightLogInfo", id, null, true);
            SocketConnection.Request request = SocketConnection.Pending.Single(r => r.Command == "c3210");
            Assert.Equal(id, request.Table["VideoId"].AsUint());
            SocketConnection.Answer(request, new SpRpcResult(new SpTable("path", path)));
            EngineLoop.Step(0f);
            object[] args = { id, null, false };
            Call("TryToGetFightLogInfo", args);
            return (FightLogInfoTemp)args[1];
        }

        [Fact]
        public void AReplayOnThisMachineIsDownloadedAndDecodedAndAMissingOneReachesOnLoadRecordErro()
        {
            uint failed = 0;
            FieldInfo onError = Vcr.GetField("OnLoadRecordErro");
            onError.SetValue(null, (Action<uint>)(id => failed = id));
            try
            {
                FightLogInfoTemp temp = Download(71, "r1.json");
                Assert.Equal(4u, temp.SceneId);
                Assert.Equal(new[] { 501u, 502u }, temp.fightLogInfos.fightUnitList.Select(u => u.heroInfo.userId));
                Assert.Equal(3200, Call("GetFightPower", temp.fightLogInfos, 501u));
                Assert.True(temp.fightLogInfos.isWin);

                Assert.Null(Download(72, "missing.json"));
                Assert.Equal(72u, failed);
            }
            finally
            {
                onError.SetValue(null, null);
            }
        }

        // A replay whose download was cut short does not decode: it reaches OnLoadRecordErro, and the next is downloaded.
        [Fact]
        public void AReplayCutShortReachesOnLoadRecordErroAndTheNextIsStillDownloaded()
        {
            uint failed = 0;
            FieldInfo onError = Vcr.GetField("OnLoadRecordErro");
            onError.SetValue(null, (Action<uint>)(id => failed = id));
            try
            {
                File.WriteAllText(Path.Combine(folder, "cut.json"), Replay.Substring(0, 40));
                Assert.Null(Download(75, "cut.json"));
                Assert.Equal(75u, failed);
                Assert.NotNull(Download(71, "r1.json"));
            }
            finally
            {
                onError.SetValue(null, null);
            }
        }

        // After the cache's reset (as at a re-login) the replay downloaded last is downloaded again when asked for.
        [Fact]
        public void TheReplayDownloadedLastIsDownloadedAgainAfterAReset()
        {
            Assert.NotNull(Download(71, "r1.json"));
            Call("Reset");
            Assert.NotNull(Download(71, "r1.json"));
        }

        // src plays a downloaded list of replays: the replay's fight scene plays the first on its start and settles it
        // (src's VcrFightScene.SettlementHandler shows the result as the log says); the result's replay button plays the
        // next, which the client asks for (c3210) and downloads itself.
        [Fact]
        public void AReplayListPlaysInTheReplaysFightSceneSettlesAndItsReplayButtonPlaysTheNext()
        {
            File.WriteAllText(Path.Combine(folder, "r2.json"), Replay.Replace("3, \"b\": 501", "3, \"b\": 502"));
            Call("PlayVcrList", new uint[] { 73, 74 }, 200, Download(73, "r1.json"));
            Assert.Equal(SceneType.VcrHudie, SceneManager.currentType);
            EngineLoop.Step(0f);
            EngineLoop.Step(0f);
            Transform panel = UIManager.GetModule("AdventureResultPanel").transform;
            Assert.True(panel.Find("WinGroup").gameObject.activeSelf);

            GameObject replay = panel.Find("Panel/VcrButton").gameObject;
            UIEventListener.Get(replay).onClick(replay);
            SocketConnection.Request request = SocketConnection.Pending.Single(r => r.Command == "c3210");
            Assert.Equal(74u, request.Table["VideoId"].AsUint());
            SocketConnection.Answer(request, new SpRpcResult(new SpTable("path", "r2.json")));
            EngineLoop.Step(0f);
            EngineLoop.Step(0f);
            Assert.True(panel.Find("LoseGroup").gameObject.activeSelf);
        }
    }
}
