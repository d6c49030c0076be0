using System;
using System.Reflection;
using Dalnoro.App;
using Dalnoro.App.Net;
using Dalnoro.App.Login;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using LORLALIN;
using Qingame.Sproto;
using Xunit;

namespace Hotfix.Tests
{
    // The started client hears the server's answers and pushes through src's managers.
    public class PetAndDailyResetTests : ServerTestBase, IDisposable
    {
        const uint Pet = 990901;
        readonly HotFixLoop loop = new HotFixLoop();

        public PetAndDailyResetTests()
        {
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
            SocketConnection.Pending.Clear();
        }

        // src asked for the hero trial's state at the start; after its answer, the daily reset asks for it again.
        [Fact]
        public void TheHeroTrialIsAskedForAgainAtTheDailyResetAfterItsFirstAnswer()
        {
            Answer("c4301", new SpTable());
            SocketConnection.Push(TimeManager.ZoneResetCommand, new SpTable());
            Assert.Single(SocketConnection.Pending, r => r.Command == "c4301");
        }

        // A pet gained, then the server's push of the same pet advanced to stage 3 (its Advanced field, as when it was gained).
        [Fact]
        public void APushOfAnOwnedPetAtAHigherStageGivesThePetThatStage()
        {
            SocketConnection.Push("c2215", List(new SpTable("Uid", Pet, "Id", 1, "Level", 1, "Advanced", 1)));
            SocketConnection.Push("c2215", List(new SpTable("Uid", Pet, "Id", 1, "Level", 1, "Advanced", 3)));
            Assert.Equal(3u, PetNewManager.GetPetInfoByUid(Pet).advance);
        }

        // A helper pet moved from its main pet's second slot to the first: the answer leaves it in the first, the second empty.
        [Fact]
        public void AHelperMovedToAnEarlierSlotOfItsMainPetIsInThatSlotOnly()
        {
            SocketConnection.Push("c2215", List(
                new SpTable("Uid", Pet, "Id", 1, "FamilyList", List(new SpTable("Pos", 1), new SpTable("Pos", 2, "Uid", Pet + 1))),
                new SpTable("Uid", Pet + 1, "Id", 1, "PetId", Pet)));
            PetNewInfo main = PetNewManager.GetPetInfoByUid(Pet);
            PetNewManager.ReqWearDependents(main, 1, PetNewManager.GetPetInfoByUid(Pet + 1));
            Answer("c4294", new SpTable());
            Assert.Equal(new uint[] { Pet + 1, 0 }, new[] { main.GetDependentsInfo(1).uid, main.GetDependentsInfo(2).uid });
        }
    }

    // After a logout and a login again, with the hero legend not yet open to the player, the daily reset reaches src.
    public class HeroLegendReloginTests : LoginTestBase
    {
        // Read at the client's start (in the base's constructor, after this): the hero legend (1022) opens at level 999.
        readonly bool heroLegendLocked = Config("<root><row id='1022' openDict1='999'/></root>");

        static bool Config(string funcOpenTips)
        {
            DefinedManager.xmls[FuncOpenTipsDefined.Table] = funcOpenTips;
            return true;
        }

        [Fact]
        public void AfterALoginAgainTheDailyResetReachesTheHeroLegendWhileItIsLocked()
        {
            try
            {
                LogOut();
                SignIn();
                Click("LoginBar", "_enterButton");
                Answer(LoginScene.GameLoginCommand, new SpTable());

                Assert.Null(Record.Exception(() => SocketConnection.Push(TimeManager.ZoneResetCommand, new SpTable())));
            }
            finally
            {
                DefinedManager.xmls.Remove(FuncOpenTipsDefined.Table);
                FuncOpenTipsDefined.GetInstance().funcMap.Remove(1022);
            }
        }
    }
}
