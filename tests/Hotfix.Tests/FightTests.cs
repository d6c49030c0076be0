using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Dalnoro.App;
using Dalnoro.App.DailyChallenge;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Fight;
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
    public class FightTests
    {
        [Fact]
        public void GemDuplicateFightSettlesThroughItsHandlerShowsItsResultAndJumpsBackToTheDailyChallenges()
        {
            SocketConnection.Pending.Clear();
            int sceneType = SceneManager.currentType;
            HotFixLoop loop = new HotFixLoop();
            var shown = new List<string>();
            Action<string, int> onShow = (name, count) => shown.Add(name);
            BattleResultInfo finished = null;
            Action<BattleResultInfo> onFinish = info => finished = info;
            // A function that opens on passing this level (its open condition 2: section, difficulty, level): the settlement
            // screen notes it on a win.
            DefinedManager.xmls[FuncOpenTipsDefined.Table] = "<root><row id='77' openDict2='10002,0,4' isNotice='1'/></root>";
            string openFuncKey = Dalnoro.App.User.UserManager.roleId + "App.OpenFunc";
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            try
            {
                GlobalLogic.StartHotfix(loop);
                Assert.IsType<GemDupFightHandler>(FightManager.hotfixHandlers[63]);
                DailyChallengesManager.fightLevelDefinition = new LevelDefinition { sectionId = 10002, id = 4 };
                DuplicateManager.dailyChallengeHandler.OnFinish += onFinish;
                UIManager.OnModuleShow += onShow;

                // Fight way type 63 is src's GemDupFightHandler: its settle request asks the daily challenge for the result.
                FightManager.LookFight(new SceneFightInfo { fightWayType = 63 });
                Assert.Equal(SceneType.FIGHT, SceneManager.currentType);
                Assert.Empty(shown);
                var request = SocketConnection.Pending.Single(r => r.Command == "dailyChallenge.finish");
                Assert.Equal(10002u, request.Table["SectionId"].AsUint());
                Assert.Equal(4u, request.Table["LevelId"].AsUint());

                SocketConnection.Answer(request, new SpRpcResult(new SpTable("IsWin", true)));
                Assert.True(finished.isWin);
                Assert.Equal(4u, finished.levelId);
                Assert.True(DailyChallengesManager.GetIsPass(10002, 4));
                Assert.Equal(new[] { "AdventureResultPanel" }, shown);
                Assert.Equal(77, PlayerPrefs.GetInt(openFuncKey));

                // The result's close button leaves the fight scene, which jumps back where the handler says.
                GameObject close = UIManager.GetModule("AdventureResultPanel").transform.Find("_closeButton").gameObject;
                UIEventListener.Get(close).onClick(close);
                Assert.Equal(SceneType.MainCity, SceneManager.currentType);
                Assert.Equal(new[] { "AdventureResultPanel", "DailyChallengePanel" }, shown);
            }
            finally
            {
                UIManager.OnModuleShow -= onShow;
                DuplicateManager.dailyChallengeHandler.OnFinish -= onFinish;
                DailyChallengesManager.fightLevelDefinition = null;
                DailyChallengesManager.passLevels.Remove(4);
                SocketConnection.Pending.Clear();
                SceneManager.currentType = sceneType;
                loop.OnDestroy();
                wxb.HotfixLoader.Release();
                DefinedManager.xmls.Remove(FuncOpenTipsDefined.Table);
                FuncOpenTipsDefined.GetInstance().funcMap.Remove(77);
                PlayerPrefs.DeleteKey(openFuncKey);
                FightManager.hotfixHandlers.Clear();
                GlobalLogic.hotfix = null;
            }
        }
    }
}
