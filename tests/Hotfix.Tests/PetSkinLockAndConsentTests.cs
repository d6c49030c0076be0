/*
 * Drives the started hot-fix client through the skin display's pet tab and the consent screen,
 * answering its requests as the server would. The constructor places the function-open table,
 * loads the Hotfix assembly, clears the pending requests and starts the loop. Dispose undoes this
 * in turn: it hides both screens, steps one frame, writes back the agreement flag saved at
 * construction, drops the test skin, tears down the loop and loader, and removes the table. The
 * tests share static state (pending requests, prefs, the skin list), so every change a test makes
 * is undone in Dispose.
 */
using System;
using System.Linq;
using Dalnoro.App;
using Dalnoro.App.Net;
using Dalnoro.App.Pet;
using Dalnoro.App.Prefs;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Mount;
using LORLALIN;
using Qingame.Sproto;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    // The skin display's pet tab and the consent screen of the started client, clicked as a player does and answered as the
    // server does.
    public class PetSkinLockAndConsentTests : ServerTestBase, IDisposable
    {
        const uint PetSkinUid = 52, PetSkin = 991402;
        readonly HotFixLoop loop = new HotFixLoop();
        /// <summary>
        /// Read before any test writes it, so that Dispose can restore the player's own value; the
        /// consent test forces it to false.
        /// </summary>
        readonly bool oldAgreement = PrefsManager.GetBool("App.UserAgreement2");

        public PetSkinLockAndConsentTests()
        {
            // The pet skin tab is open (function 1035, no level asked).
            DefinedManager.xmls[FuncOpenTipsDefined.Table] = "<root><row id='1035'/></root>";
            wxb.HotfixLoader.Load(System.Reflection.Assembly.Load("Hotfix"));
            // Cleared before the start, so the only requests pending are those the started client
            // and the test make.
            SocketConnection.Pending.Clear();
            GlobalLogic.StartHotfix(loop);
        }

        public void Dispose()
        {
            foreach (string module in new[] { "DisplaySkinPanel", "JurisdictionEmpowermentPanel" })
            {
                UIManager.HideModule(module);
            }
            // One zero-length frame runs after the hides and before the loop and loader go away.
            EngineLoop.Step(0f);
            PrefsManager.SetBool("App.UserAgreement2", oldAgreement);
            // Only the skin with uid 52, which the lock test pushed, is removed; any other skins
            // in the shared list stay.
            PetSkinManager.list.RemoveAll(p => p.uid == PetSkinUid);
            loop.OnDestroy();
            wxb.HotfixLoader.Release();
            GlobalLogic.hotfix = null;
            DefinedManager.xmls.Remove(FuncOpenTipsDefined.Table);
            // Both the raw table and its parsed row 1035 are removed, so that later tests do not
            // find the tab open.
            FuncOpenTipsDefined.GetInstance().funcMap.Remove(1035);
            SocketConnection.Pending.Clear();
        }

        [Fact]
        public void TheLockButtonOfAnOwnedPetSkinCellAsksToLockIt()
        {
            // The server answers the pet list, then pushes a skin won.
            Answer("c4133", new SpObject());
            // One skin is pushed: uid 52, id 991402, level 1; it is the only owned skin the list
            // can show.
            SocketConnection.Push("c2257", List(new SpTable("Uid", PetSkinUid, "Id", PetSkin, "Level", 1)));
            UIManager.ShowModule("DisplaySkinPanel", 1);
            // The skin cell prefab carries its hot-fix cell; the book button, clicked twice, lists the owned skins again.
            GameObject cell = UIManager.GetModule("DisplaySkinPanel").GetComponent<PrefabMount>().GetGameObject("DisplaySkinItem");
            // The component goes on the prefab itself, so the cells the list makes from it carry
            // the hot-fix cell name.
            cell.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = "DisplaySkinItem";
            Click("DisplaySkinPanel", "PetGroup/BookButton");
            Click("DisplaySkinPanel", "PetGroup/BookButton");
            HotfixCurrencyLoopScrollView list = UIManager.GetModule("DisplaySkinPanel").transform.Find("PetGroup/PetScrollView").GetComponent<HotfixCurrencyLoopScrollView>();
            // Single().Single() requires exactly one row holding exactly one cell, the pushed
            // skin; any other count fails here.
            GameObject lockButton = list.itemsList.Single().Single().transform.Find("LockButton").gameObject;
            // Cleared so the c4462 request found below can only come from the lock click.
            SocketConnection.Pending.Clear();

            UIEventListener.Get(lockButton).onClick(lockButton);

            SocketConnection.Request request = SocketConnection.Pending.Single(r => r.Command == "c4462");
            Assert.Equal(PetSkinUid, request.Table["Uid"].AsUint());
            Assert.True(request.Table["IsLock"].AsBoolean());
            // The test answers with an empty object; the assertion below then finds isLock set on
            // the stored skin.
            SocketConnection.Answer(request, new SpRpcResult(new SpObject()));
            Assert.True(PetSkinManager.list.Single(p => p.uid == PetSkinUid).isLock);
        }

        [Fact]
        public void AgreeingOnTheConsentScreenRecordsTheAgreement()
        {
            // It is set false first, so the assertion can pass only through the agree click.
            PrefsManager.SetBool("App.UserAgreement2", false);
            UIManager.ShowModule("JurisdictionEmpowermentPanel");

            Click("JurisdictionEmpowermentPanel", "btnAgree");

            Assert.True(PrefsManager.GetBool("App.UserAgreement2"));
        }
    }
}
