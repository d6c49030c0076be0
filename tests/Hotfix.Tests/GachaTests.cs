using System.Collections.Generic;
using System.Linq;
using Dalnoro.App;
using Dalnoro.App.Comment;
using Dalnoro.App.Gacha;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using LORLALIN;
using Qingame.Sproto;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    // A draw clicked on src's points draw panel is answered through src's HotGachaManager: the pool takes the answer's state
    // and the results are listed. An answer to a request src sends with no callback reaches the listener src put on its command.
    public class GachaTests : ServerTestBase
    {
        const byte Points = 4;
        const uint PointItem = 990301;

        [Fact]
        public void APointsDrawClickedIsAnsweredAndCountedOnItsPool()
        {
            // The points pool and the item it costs.
            DefinedManager.xmls[GachaDefined.Table] = "<root><row gachaType='4' costItem='990301' costNum1='100' des='points'/></root>";
            DefinedManager.xmls[ItemDefined.Table] = "<root><row id='990301'/></root>";
            List<GachaResultItemInfo> results = GachaManager.resultList;
            wxb.HotfixLoader.Load(System.Reflection.Assembly.Load("Hotfix"));
            HotFixLoop loop = new HotFixLoop();
            GlobalLogic.StartHotfix(loop);
            try
            {
                // The server gives the points the draw costs.
                SocketConnection.Push(ItemManager.AddItemCommand, List(new SpTable("Id", PointItem, "Count", 100L)));

                UIManager.ShowModule("ScoreGachaNewPanel");
                GameObject ok = UIManager.GetModule("ScoreGachaNewPanel").transform.Find("OkButton").gameObject;
                UIEventListener.Get(ok).onClick(ok);

                SocketConnection.Request draw = SocketConnection.Pending.Single(r => r.Command == GachaManager.LotteryCommand);
                Assert.Equal(Points, draw.Table["Type"].AsByte());
                // The answer's equip coins (type 5, id 9) are not shown among the results.
                SocketConnection.Answer(draw, new SpRpcResult(new SpTable("Type", Points, "Times", 4,
                    "IdsList", List(new SpTable("Type", 1, "Id", 7001u, "Count", 2), new SpTable("Type", 5, "Id", 9u, "Count", 50)))));

                Assert.Equal(4, GachaManager.GetGachaInfo(Points).Times);
                GachaResultItemInfo got = GachaManager.resultList.Single();
                Assert.Equal(7001u, got.itemId);
                Assert.Equal(2, got.number);
            }
            finally
            {
                UIManager.HideModule("ScoreGachaNewPanel");
                loop.OnDestroy();
                wxb.HotfixLoader.Release();
                GlobalLogic.hotfix = null;
                DefinedManager.xmls.Remove(GachaDefined.Table);
                DefinedManager.xmls.Remove(ItemDefined.Table);
                GachaDefined.GetInstance().list.RemoveAll(p => p.gachaType == Points);
                ((List<GachaInfo>)ClassPrivateTool.GetStaticNoPublicField(typeof(GachaManager), "_list")).Clear();
                GachaManager.resultList = results;
                ItemDefined.GetInstance().itemMap.Remove(PointItem);
                ItemManager.Relogining();
                SocketConnection.Pending.Clear();
            }
        }

        [Fact]
        public void TheAnswerToTheLikesRequestSentWithNoCallbackReachesItsCommandListener()
        {
            wxb.HotfixLoader.Load(System.Reflection.Assembly.Load("Hotfix"));
            HotFixLoop loop = new HotFixLoop();
            SocketConnection.Pending.Clear();
            GlobalLogic.StartHotfix(loop);
            try
            {
                // At start src asks for the player's own likes (c3743) and waits for the answer on the command's listener.
                SocketConnection.Request likes = SocketConnection.Pending.Single(r => r.Command == "c3743");
                Assert.Null(likes.Callback);
                SocketConnection.Answer(likes, new SpRpcResult(new SpTable("LikeUnitId", new SpList<uint>(new uint[0]))));
                Assert.True(HeroCommentManager.isReqLikeList);
            }
            finally
            {
                loop.OnDestroy();
                wxb.HotfixLoader.Release();
                GlobalLogic.hotfix = null;
                HeroCommentManager.Clear();
                SocketConnection.Pending.Clear();
            }
        }
    }
}
