/*
 * Tests the signature edit on the player info screen. The constructor loads the Hotfix assembly
 * and starts a fresh loop. Dispose hides the screen, clears the pending requests and tears down
 * the loop and loader. The test opens the edit with the change button and then confirms twice,
 * first with blank text and then with real text, checking the float tips and the requests sent.
 */
using System;
using System.Linq;
using System.Reflection;
using Dalnoro.App;
using Dalnoro.App.Net;
using Dalnoro.App.UI;
using LORLALIN;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    // The signature on the player info screen, which src's patch checks before it is sent.
    public class PlayerInfoSignatureTests : IDisposable
    {
        readonly HotFixLoop loop = new HotFixLoop();

        public PlayerInfoSignatureTests()
        {
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            GlobalLogic.StartHotfix(loop);
        }

        public void Dispose()
        {
            UIManager.HideModule("PlayerInfoPanel");
            SocketConnection.Pending.Clear();
            loop.OnDestroy();
            wxb.HotfixLoader.Release();
            GlobalLogic.hotfix = null;
        }

        // The signature typed on the player's screen reaches src's OnChangeCallBack: only spaces is a tip and nothing sent,
        // a written one is sent.
        [Fact]
        public void ASignatureTypedOnThePlayersScreenIsSentOnlyWhenSrcFindsItNotEmpty()
        {
            UIManager.ShowModule("PlayerInfoPanel");
            Transform panel = UIManager.GetModule("PlayerInfoPanel").transform;
            GameObject change = panel.Find("_changeDesButton").gameObject;
            GameObject confirm = panel.Find("_desConfirmButton").gameObject;
            UIEventListener.Get(change).onClick(change);
            // Cleared so that any request made by opening the edit is not counted.
            SocketConnection.Pending.Clear();

            // Only whitespace, three spaces: the confirm must show the empty tip and send nothing.
            panel.Find("_desInput").GetComponent<UIInput>().value = "   ";
            UIEventListener.Get(confirm).onClick(confirm);
            // Last() reads the newest tip, the one this confirm showed.
            Assert.Equal("签名不能为空", UIManager.ShownFloatTips.Last());
            Assert.DoesNotContain(SocketConnection.Pending, r => r.Command == "user.setSignature");

            panel.Find("_desInput").GetComponent<UIInput>().value = "Hello";
            UIEventListener.Get(confirm).onClick(confirm);
            // Single passes only if exactly one request was sent, and it came from the second
            // confirm, since the first sent none.
            SocketConnection.Request sent = SocketConnection.Pending.Single(r => r.Command == "user.setSignature");
            Assert.Equal("Hello", sent.Table["Signature"].AsString());
        }
    }
}
