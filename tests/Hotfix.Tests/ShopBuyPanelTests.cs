/*
 * The fixture starts the client, builds one shop entry from a single-row goods table and adds it
 * to ShopManager's list, noting how many alerts were already shown. The test clicks buy, confirms
 * the alert, checks the outgoing c3116 request and the closed panel, then answers. Dispose hides
 * both panels, drops only the alerts shown since construction, and removes the entry, its XML and
 * its cached definition.
 */
using System;
using System.Linq;
using Dalnoro.App;
using Dalnoro.App.Net;
using Dalnoro.App.Shop;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using LORLALIN;
using Qingame.Sproto;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    // The client's shop buy panel, opened on a shop entry (its definition read from the shop goods config), buys through src's buy
    // click and src's shop request.
    public class ShopBuyPanelTests : IDisposable
    {
        const uint ShopId = 990401;
        readonly HotFixLoop loop = new HotFixLoop();
        readonly ShopInfo info;
        /// <summary>
        /// This count lets the test index the first alert it caused and lets Dispose cut off only
        /// the alerts added after it.
        /// </summary>
        readonly int alerts = UIManager.ShownAlerts.Count;

        public ShopBuyPanelTests()
        {
            wxb.HotfixLoader.Load(System.Reflection.Assembly.Load("Hotfix"));
            DefinedManager.xmls[ShopDefined.ItemTable] = "<root><row id='990401'/></root>";
            GlobalLogic.StartHotfix(loop);
            // The queue is emptied after the start, so the start's own requests cannot match the
            // Single lookup.
            SocketConnection.Pending.Clear();
            info = new ShopInfo { shopId = ShopId, definition = ShopDefined.GetInstance().GetShopItemDefinition(ShopId) };
            ShopManager.list.Add(info);
        }

        public void Dispose()
        {
            UIManager.HideModule(ModuleDefined.ShopBuyPanel);
            UIManager.HideModule("DefaultConfirmAlertPanel");
            UIManager.ShownAlerts.RemoveRange(alerts, UIManager.ShownAlerts.Count - alerts);
            SocketConnection.Pending.Clear();
            ShopManager.list.Remove(info);
            DefinedManager.xmls.Remove(ShopDefined.ItemTable);
            // The definition stays cached in itemMap, so removing the XML alone would leave it
            // behind.
            ShopDefined.GetInstance().itemMap.Remove(ShopId);
            loop.OnDestroy();
            wxb.HotfixLoader.Release();
            GlobalLogic.hotfix = null;
        }

        [Fact]
        public void ABuyClickedAndConfirmedSendsTheEntryAndTheCountAndClosesThePanel()
        {
            UIManager.ShowModule(ModuleDefined.ShopBuyPanel, info);
            GameObject buy = UIManager.GetModule(ModuleDefined.ShopBuyPanel).transform.Find("_buyButton").gameObject;
            // The listener's click delegate is invoked directly, in place of an input event.
            UIEventListener.Get(buy).onClick(buy);

            // The player confirms the purchase alert.
            GameObject confirm = UIManager.GetModule(UIManager.ShownAlerts[alerts].Key).transform.Find("_confirmBtn").gameObject;
            UIEventListener.Get(confirm).onClick(confirm);

            // src's buy sends c3116; its answer counts the entry bought.
            SocketConnection.Request request = SocketConnection.Pending.Single(r => r.Command == "c3116");
            Assert.Equal(ShopId, request.Table["Id"].AsUint());
            // With no count changed on the panel, a purchase of 1 is sent.
            Assert.Equal(1, request.Table["Times"].AsInt());
            Assert.False(UIManager.IsModuleActiveInHierarchy(ModuleDefined.ShopBuyPanel));
            SocketConnection.Answer(request, new SpRpcResult(new SpTable()));
            Assert.Equal(1, info.hasGet);
        }
    }
}
