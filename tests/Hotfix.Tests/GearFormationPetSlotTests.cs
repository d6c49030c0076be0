using System;
using System.Reflection;
using Dalnoro.App;
using Dalnoro.App.Fight;
using Dalnoro.App.Net;
using Dalnoro.Defined;
using Dalnoro.Module;
using LORLALIN;
using Qingame.Sproto;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    // A line-up slot of the gear formation screen, made as the screen makes it (its Container/GearFormationItem0 host), and
    // set up as the screen's RefreshFormation sets it from the saved line-ups; the player's pet is pushed by the server.
    public class GearFormationPetSlotTests : ServerTestBase, IDisposable
    {
        const uint Pet = 991501, PetId = 991502;
        readonly HotFixLoop loop = new HotFixLoop();

        public GearFormationPetSlotTests()
        {
            // The pet's row, so that its head icon can be shown.
            DefinedManager.xmls[PetUpgradeDefined.Table] = "<root><row id='" + PetId + "' headIconId='7'/></root>";
            SocketConnection.Pending.Clear();
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            GlobalLogic.StartHotfix(loop);
        }

        public void Dispose()
        {
            PetNewManager.Reset();
            loop.OnDestroy();
            wxb.HotfixLoader.Release();
            GlobalLogic.hotfix = null;
            DefinedManager.xmls.Remove(PetUpgradeDefined.Table);
            PetUpgradeDefined.GetInstance().newPetDefinitionList.RemoveAll(d => d.id == PetId);
            SocketConnection.Pending.Clear();
        }

        // Slot 1 showed line-up 81 with the pet; moved to the second place, it is set up again with line-up 82, which the
        // player has not saved (null): it shows and hands on no pet.
        [Fact]
        public void ASlotSetUpAgainWithNoLineUpDropsThePetOfItsEarlierLineUp()
        {
            SocketConnection.Push("c2215", List(new SpTable("Uid", Pet, "Id", PetId, "Level", 1)));
            GameObject screen = GameObject.CreatePlaceholder("GearFormationPanel");
            try
            {
                HotfixItem host = screen.transform.Find("Container/GearFormationItem0").AddComponent<HotfixItem>();
                host.InitWithHotfixName(typeof(GearFormationItem).Name);
                GearFormationItem slot = (GearFormationItem)host.panel;
                // Line-up 81 as the server sends it: its pet alone.
                FightSettingInfo lineUp = FightSettingInfo.CreateFromProto(new SpTable("Type", 81,
                    "PetList", List(new SpTable("CellIndex", 21, "Id", PetId, "Uid", Pet))));
                FightParam param = new FightParam { isSaveMode = true };
                slot.Init(lineUp, 1, param, 81);

                slot.Init(null, 2, param, 82);

                ArenaPetIconItem petIcon = (ArenaPetIconItem)screen.transform.Find("Container/GearFormationItem0/PetIcon").GetComponent<HotfixItem>().panel;
                Assert.Equal(0u, petIcon.uid);
                Assert.Null(slot.petInfo);
            }
            finally
            {
                UnityEngine.Object.DestroyImmediate(screen);
            }
        }
    }
}
