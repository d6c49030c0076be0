/*
 * Each test gets a started client whose equipment table holds one test sword id; pushes are then
 * sent through SocketConnection.Push and the resulting state is checked. Dispose undoes the
 * constructor and also removes the sword from the definition list and the equipment list, because
 * the pushes add it there.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Dalnoro.App;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.User;
using Dalnoro.Defined;
using LORLALIN;
using Qingame.Sproto;
using Xunit;

namespace Hotfix.Tests
{
    // The server's pushes to the started client reach src's handlers of them.
    public class ServerPushTests : IDisposable
    {
        const uint Sword = 990801;
        readonly HotFixLoop loop = new HotFixLoop();

        public ServerPushTests()
        {
            DefinedManager.xmls[EquipDefined.Table] = "<root><row id='990801'/></root>";
            SocketConnection.Pending.Clear();
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            GlobalLogic.StartHotfix(loop);
        }

        public void Dispose()
        {
            loop.OnDestroy();
            wxb.HotfixLoader.Release();
            GlobalLogic.hotfix = null;
            DefinedManager.xmls.Remove(EquipDefined.Table);
            EquipDefined.GetInstance().list.RemoveAll(d => d.id == Sword);
            EquipManager.list.RemoveAll(e => e.equipId == Sword);
            SocketConnection.Pending.Clear();
        }

        [Fact]
        public void APropertyPushWithMoreDiamondsDispatchesTheirChangeAndKeepsThem()
        {
            uint before = UserManager.blueDiamond;
            // src's diamond change (HotUserManager.DiamondChange), as its diamond rebate activity hears it.
            FieldInfo diamondChange = Type.GetType("Dalnoro.Hotfix.HotUserManager, Hotfix").GetField("DiamondChange");
            var changes = new List<long>();
            Action<long> seen = changes.Add;
            // Delegate.Combine appends this listener to src's own, so they keep running, and the
            // finally block removes only this one.
            diamondChange.SetValue(null, Delegate.Combine((Delegate)diamondChange.GetValue(null), seen));
            try
            {
                // The push carries the new total, before + 120, so the dispatched change is the
                // difference, 120.
                SocketConnection.Push(UserManager.PropertyCommand, new SpTable("Diamond", before + 120));

                Assert.Equal(new long[] { 120 }, changes);
                Assert.Equal(before + 120, UserManager.blueDiamond);
            }
            finally
            {
                diamondChange.SetValue(null, Delegate.Remove((Delegate)diamondChange.GetValue(null), seen));
                // The balance is static, so it is set back for later tests.
                UserManager.blueDiamond = before;
            }
        }

        [Fact]
        public void AnEquipmentRemovalPushTakesTheEquipmentOutOfTheList()
        {
            SocketConnection.Push(EquipManager.UpdateCommand, new SpList<SpObject>(new SpTable("Id", Sword, "Count", 2)));
            Assert.Equal(2, EquipManager.GetEquipCount(Sword));

            // Removing a count of 2 from a count of 2 takes the sword out of the list entirely,
            // which is why its info becomes null.
            SocketConnection.Push(EquipManager.RemoveCommand, new SpList<SpObject>(new SpTable("Id", Sword, "Count", 2)));

            Assert.Null(EquipManager.GetEquipInfo(Sword));
        }
    }
}
