/*
 * Tests three screens of the started client, opened, clicked and answered the way a player and the
 * server would. The constructor opens function 161, then clears the pending requests both before
 * and after the start, so each test sees only the requests it causes. Dispose hides all four
 * panels, clears the shown alerts and removes the function row. It also removes both players from
 * UserManager's private static user cache, reached by reflection, so no profile carries into the
 * next test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalnoro.App;
using Dalnoro.App.Net;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using LORLALIN;
using Qingame.Sproto;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    // Screens of the started client, opened, clicked and answered as a player and the server do.
    public class AgreementArenaCardUnknownSpaceTests : ServerTestBase, IDisposable
    {
        const uint Alice = 990111, Bob = 990112;
        readonly HotFixLoop loop = new HotFixLoop();

        public AgreementArenaCardUnknownSpaceTests()
        {
            // The monster intrusion (function 161) is open to the player.
            DefinedManager.xmls[FuncOpenTipsDefined.Table] = "<root><row id='161'/></root>";
            SocketConnection.Pending.Clear();
            wxb.HotfixLoader.Load(System.Reflection.Assembly.Load("Hotfix"));
            GlobalLogic.StartHotfix(loop);
            SocketConnection.Pending.Clear();
        }

        public void Dispose()
        {
            foreach (string panel in new[] { "JurisdictionEmpowermentPanel", "DefaultConfirmAlertPanel",
                "MonsterIntrudeUnkownSpacePanel", "NewTeamArenaUserInfoPanel" })
            {
                UIManager.HideModule(panel);
            }
            UIManager.ShownAlerts.Clear();
            loop.OnDestroy();
            wxb.HotfixLoader.Release();
            GlobalLogic.hotfix = null;
            DefinedManager.xmls.Remove(FuncOpenTipsDefined.Table);
            FuncOpenTipsDefined.GetInstance().funcMap.Remove(161);
            // _userCache is private and static, so it is reached through reflection and read with
            // a null instance.
            var cache = (Dictionary<uint, UserInfo>)typeof(UserManager).GetField("_userCache",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            cache.Remove(Alice);
            cache.Remove(Bob);
            SocketConnection.Pending.Clear();
        }

        [Fact]
        public void TheAgreementScreenHiddenAndShownAgainAsksOnceOnADecline()
        {
            UIManager.ShowModule("JurisdictionEmpowermentPanel");
            GameObject view = UIManager.GetModule("JurisdictionEmpowermentPanel").gameObject;
            // The view is turned off and on once, as hiding and showing the screen again does.
            view.SetActive(false);
            view.SetActive(true);

            Click("JurisdictionEmpowermentPanel", "btnDisagree");

            // Exactly one alert must come from one decline, even after the view was shown twice.
            Assert.Single(UIManager.ShownAlerts);
        }

        [Fact]
        public void AnArenaPlayerCardKeepsItsPlayerWhenAnotherPlayersProfileComesBackLater()
        {
            // The card is opened for the first player. A profile of the second player is asked for
            // after it, so two profile requests are pending.
            UIManager.ShowModule("NewTeamArenaUserInfoPanel", new object[] { Alice, false, 60, "team" });
            UserManager.RequestUserInfo(Bob);

            SocketConnection.Request[] asked = SocketConnection.Pending.Where(r => r.Command == "c3133").ToArray();
            // The card's player is answered first and the other player after. The later answer
            // must not replace the name on the card.
            SocketConnection.Answer(asked.Single(r => r.Table["UserId"].AsUint() == Alice),
                new SpRpcResult(new SpTable("UserId", Alice, "Name", "Alice")));
            SocketConnection.Answer(asked.Single(r => r.Table["UserId"].AsUint() == Bob),
                new SpRpcResult(new SpTable("UserId", Bob, "Name", "Bob")));

            Transform top = UIManager.GetModule("NewTeamArenaUserInfoPanel").transform.Find("Top");
            Assert.Equal("Alice", top.Find("NameLabel").GetComponent<UILabel>().text);
        }

        [Fact]
        public void TheUnknownSpaceOpenedSoonAfterTheStartAsksForTheMonsters()
        {
            UIManager.ShowModule("MonsterIntrudeUnkownSpacePanel");

            // Opening the panel alone must send both requests.
            Assert.Contains(SocketConnection.Pending, r => r.Command == "c4395");
            Assert.Contains(SocketConnection.Pending, r => r.Command == "c4391");
        }
    }
}
