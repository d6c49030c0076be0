using System;
using System.Linq;
using System.Reflection;
using Dalnoro.App;
using Dalnoro.App.Guild;
using Dalnoro.App.Net;
using Dalnoro.App.UI;
using LORLALIN;
using Qingame.Sproto;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    // The guild screen (GuildMainPanel): without a guild its join and create groups, with one its member group.
    public class GuildScreenTests : ServerTestBase, IDisposable
    {
        readonly HotFixLoop loop = new HotFixLoop();

        public GuildScreenTests()
        {
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            GlobalLogic.StartHotfix(loop);
            SocketConnection.Pending.Clear();
        }

        public void Dispose()
        {
            UIManager.HideModule("GuildMainPanel");
            GuildManager.currentGuildInfo = null;
            GuildManager.applyHandler.RemoveApplyUser(7);
            SocketConnection.Pending.Clear();
            loop.OnDestroy();
            wxb.HotfixLoader.Release();
            GlobalLogic.hotfix = null;
        }

        static void Click(Transform part)
        {
            UIEventListener.Get(part.gameObject).onClick(part.gameObject);
        }

        static Transform Part(string path)
        {
            return UIManager.GetModule("GuildMainPanel").transform.Find(path);
        }

        // A player with a guild (made on the guild screen's create group) opens the guild screen; the member group's
        // applicants tab asks for the applicants, and the answer fills the list through src's HandleApplyListData.
        [Fact]
        public void TheMemberGroupsApplicantsTabAsksForTheApplicantsAndTheAnswerFillsTheList()
        {
            UIManager.ShowModule("GuildMainPanel");
            Click(Part("_createGroup/_createBtn"));
            Answer(GuildManager.CreateCommand, new SpTable("Id", 5u));
            UIManager.HideModule("GuildMainPanel");
            UIManager.ShowModule("GuildMainPanel");

            Click(Part("_memberGroup/_tabContainer").GetChild(1));
            Answer(GuildApplyHandler.ApplyListCommand,
                new SpTable("ApplyList", List(new SpTable("Id", 7u, "Name", "Ann", "Level", 12u))));

            GuildUserInfo applicant = GuildManager.applyHandler.GetApplyUser(7);
            Assert.Equal("Ann", applicant.nickname);
            Assert.Equal(12u, applicant.level);
        }

        // A player without a guild sees the join group, which asks for the guilds; their answer, sorted by src's
        // OnGuildListBack (most active first), is shown a row per guild.
        [Fact]
        public void TheJoinGroupShowsTheAnsweredGuildsMostActiveFirst()
        {
            UIManager.ShowModule("GuildMainPanel");
            Answer("c3061", new SpTable("GuildList", List(new SpTable("Id", 1u, "Name", "Calm", "Liveness", 3),
                new SpTable("Id", 2u, "Name", "Busy", "Liveness", 9))));

            Transform rows = Part("_joinGroup/_grid");
            Assert.Equal("9", rows.GetChild(0).Find("scoreSpirte/scoreLabel").GetComponent<UILabel>().text);
            Assert.Equal("3", rows.GetChild(1).Find("scoreSpirte/scoreLabel").GetComponent<UILabel>().text);
        }
    }
}
