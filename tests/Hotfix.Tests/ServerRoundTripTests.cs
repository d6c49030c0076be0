/*
 * The server clock is set to noon and the client is started, and the cat-stroke request the start
 * sends is answered. The clock is then moved a day ahead to check that the daily reset wipes the
 * stored reply.
 */
using System.Linq;
using System.Reflection;
using Dalnoro.App;
using Dalnoro.App.Net;
using Dalnoro.App.StrokeCat;
using Dalnoro.App.TimeDate;
using LORLALIN;
using Qingame.Sproto;
using Xunit;

namespace Hotfix.Tests
{
    public class ServerRoundTripTests
    {
        // 2026-03-05 12:00:00 and the next day's noon, as server timestamps (server time zone 0).
        const long Noon = 1772712000;
        /// <summary>
        /// 86400 seconds is one day, so this time lies past the next midnight.
        /// </summary>
        const long NextNoon = Noon + 86400;

        [Fact]
        public void CatStrokeKeepsTheServerReplyUntilTheMidnightReset()
        {
            // The clock is set before the start, so the reply is stored as belonging to the noon
            // day.
            TimeManager.UpdateServerTimestamp(Noon);
            SocketConnection.Pending.Clear();
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            HotFixLoop loop = new HotFixLoop();
            try
            {
                // The client's start, where src asks for the day's cat stroke.
                GlobalLogic.StartHotfix(loop);
                // Single fails if the start sent no c4292 request or more than one.
                SocketConnection.Request request = SocketConnection.Pending.Single(r => r.Command == "c4292");
                // FirstTime is 3600 seconds before noon, so it falls on the same day.
                SocketConnection.Answer(request, new SpRpcResult(new SpTable("FirstTime", Noon - 3600, "RandomTimes", 2, "RandomAwardNum", 1)));

                Assert.True(StrokeCatManager.isGetToday);
                Assert.Equal(2, StrokeCatManager.randomTimes);
                Assert.Equal(1, StrokeCatManager.randomAwardNum);

                // Moving past midnight makes the time manager run the daily reset, which zeroes
                // the cat-stroke state.
                TimeManager.UpdateServerTimestamp(NextNoon);

                Assert.False(StrokeCatManager.isGetToday);
                Assert.Equal(0, StrokeCatManager.randomTimes);
                Assert.Equal(0, StrokeCatManager.randomAwardNum);
            }
            finally
            {
                loop.OnDestroy();
                wxb.HotfixLoader.Release();
                GlobalLogic.hotfix = null;
                SocketConnection.Pending.Clear();
            }
        }
    }
}
