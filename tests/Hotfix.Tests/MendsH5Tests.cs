using System;
using Dalnoro.App;
using Dalnoro.App.Net;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using LORLALIN;
using Qingame.Sproto;
using Xunit;

namespace Hotfix.Tests
{
    // A rank list as the server answers it (an empty ranking holds no RankList).
    public class MendsH5Tests : ServerTestBase, IDisposable
    {
        readonly HotFixLoop loop = new HotFixLoop();

        public MendsH5Tests()
        {
            SocketConnection.Pending.Clear();
            wxb.HotfixLoader.Load(System.Reflection.Assembly.Load("Hotfix"));
            GlobalLogic.StartHotfix(loop);
        }

        public void Dispose()
        {
            loop.OnDestroy();
            wxb.HotfixLoader.Release();
            GlobalLogic.hotfix = null;
            HotfixRankManager.Clear();
            SocketConnection.Pending.Clear();
        }

        [Fact]
        public void AnEmptyRankingWithoutRankListIsStillHandedToTheListeners()
        {
            HotfixRankList back = null;
            Action<HotfixRankList> listener = l => back = l;
            HotfixRankManager.OnRankListBack += listener;
            try
            {
                HotfixRankManager.RequestRankList(RankType.RankTaixuMineActivate, 3);
                Answer("c3110", new SpTable("Type", (uint)RankType.RankTaixuMineActivate, "Rank", 0u));
            }
            finally
            {
                HotfixRankManager.OnRankListBack -= listener;
            }

            Assert.NotNull(back);
            Assert.Empty(back.info.list);
            Assert.True(HotfixRankManager.HasRankListData(RankType.RankTaixuMineActivate, 3));
        }
    }
}
