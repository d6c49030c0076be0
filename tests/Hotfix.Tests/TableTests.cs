using System.Reflection;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using LORLALIN;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    public class TableTests
    {
        // The project config is read at the client's start node by node; its invitation section, which only src's reading of the
        // project's nodes knows, says how long a request to the player stays open, and the request list shows it in hours.
        [Fact]
        public void TheRequestListShowsHowLongARequestStaysOpenFromTheProjectConfig()
        {
            DefinedManager.xmls[ProjectDefined.Table] = "<project><invitation applyInvalidTime='86400'/></project>";
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            HotFixLoop loop = new HotFixLoop();
            try
            {
                GlobalLogic.StartHotfix(loop);
                UIManager.ShowModule("InvitationApplyPanel");

                Transform screen = UIManager.GetModule("InvitationApplyPanel").transform;
                Assert.Equal("(24)", screen.Find("NumLabel").GetComponent<UILabel>().text);
                UIManager.HideModule("InvitationApplyPanel");
            }
            finally
            {
                loop.OnDestroy();
                wxb.HotfixLoader.Release();
                GlobalLogic.hotfix = null;
                DefinedManager.xmls.Remove(ProjectDefined.Table);
            }
        }
    }
}
