using System;
using System.Linq;
using Dalnoro.App;
using Dalnoro.App.Net;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using LORLALIN;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    // Screens of the started client, opened, clicked and answered as a player and the server do.
    public class MendsH11Tests : ServerTestBase, IDisposable
    {
        readonly HotFixLoop loop = new HotFixLoop();

        public MendsH11Tests()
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
                "MonsterIntrudeUnkownSpacePanel" })
            {
                UIManager.HideModule(panel);
            }
            UIManager.ShownAlerts.Clear();
            loop.OnDestroy();
            wxb.HotfixLoader.Release();
            GlobalLogic.hotfix = null;
            DefinedManager.xmls.Remove(FuncOpenTipsDefined.Table);
            FuncOpenTipsDefined.GetInstance().funcMap.Remove(161);
            SocketConnection.Pending.Clear();
        }

        static void Click(string panel, string path)
        {
            GameObject button = UIManager.GetModule(panel).transform.Find(path).gameObject;
            UIEventListener.Get(button).onClick(button);
        }

        [Fact]
        public void TheAgreementScreenHiddenAndShownAgainAsksOnceOnADecline()
        {
            UIManager.ShowModule("JurisdictionEmpowermentPanel");
            GameObject view = UIManager.GetModule("JurisdictionEmpowermentPanel").gameObject;
            view.SetActive(false);
            view.SetActive(true);

            Click("JurisdictionEmpowermentPanel", "btnDisagree");

            Assert.Single(UIManager.ShownAlerts);
        }

        [Fact]
        public void TheUnknownSpaceOpenedSoonAfterTheStartAsksForTheMonsters()
        {
            UIManager.ShowModule("MonsterIntrudeUnkownSpacePanel");

            Assert.Contains(SocketConnection.Pending, r => r.Command == "c4395");
            Assert.Contains(SocketConnection.Pending, r => r.Command == "c4391");
        }
    }
}
