using System.Linq;
using System.Reflection;
using Dalnoro.App;
using Dalnoro.App.Invitation;
using Dalnoro.App.Net;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using LORLALIN;
using Qingame.Sproto;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    public class PlaceholderTests
    {
        const long Noon = 1772712000;

        // The applications screen gives its cell prefab the loop item host and names the cell class itself; on a
        // placeholder prefab each cell then shows its application, and its accept button sends the acceptance.
        [Fact]
        public void AnInvitationApplicationIsAcceptedFromItsCell()
        {
            TimeManager.UpdateServerTimestamp(Noon);
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            HotFixLoop loop = new HotFixLoop();
            try
            {
                GlobalLogic.StartHotfix(loop);
                // The project settings give an application a day to live, and a player under level 50 may be taken.
                ProjectDefined.GetInstance().Initialize("<invitation applyInvalidTime=\"86400\" invitationLevel=\"50\"/>");
                SocketConnection.Pending.Clear();
                SocketConnection.Push("c2221", new SpTable("UserId", 42, "Nickname", "Wen", "Level", 30, "Time", Noon - 600));

                UIManager.ShowModule("InvitationApplyPanel");
                EngineLoop.Step(0.1f);
                Transform cell = UIManager.GetModule("InvitationApplyPanel").transform.Find("ScrollView/0");
                Assert.Equal("Wen", cell.Find("NameLabel").GetComponent<UILabel>().text);

                GameObject accept = cell.Find("AcceptButton").gameObject;
                UIEventListener.Get(accept).onClick(accept);
                SocketConnection.Request request = SocketConnection.Pending.Single(r => r.Command == "c4171");
                Assert.Equal(42u, request.Table["UserId"].AsUint());
                Assert.True(request.Table["Accept"].AsBoolean());

                SocketConnection.Answer(request, new SpRpcResult(new SpTable()));
                Assert.Empty(InvitationManager.applyList);
                Assert.True(UIManager.GetModule("InvitationApplyPanel").transform.Find("NoPlayersLabel").gameObject.activeSelf);
                UIManager.HideModule("InvitationApplyPanel");
            }
            finally
            {
                ProjectDefined.GetInstance().Initialize("<invitation/>");
                loop.ReLogining(); // as at a logout: src drops the invitations
                SocketConnection.Pending.Clear();
                loop.OnDestroy();
                wxb.HotfixLoader.Release();
                GlobalLogic.hotfix = null;
            }
        }
    }
}
