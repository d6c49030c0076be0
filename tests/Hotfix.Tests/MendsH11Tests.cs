using System;
using Dalnoro.App;
using Dalnoro.App.Net;
using Dalnoro.App.UI;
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
            wxb.HotfixLoader.Load(System.Reflection.Assembly.Load("Hotfix"));
            GlobalLogic.StartHotfix(loop);
            SocketConnection.Pending.Clear();
        }

        public void Dispose()
        {
            foreach (string panel in new[] { "JurisdictionEmpowermentPanel", "DefaultConfirmAlertPanel" })
            {
                UIManager.HideModule(panel);
            }
            UIManager.ShownAlerts.Clear();
            loop.OnDestroy();
            wxb.HotfixLoader.Release();
            GlobalLogic.hotfix = null;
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

    }
}
