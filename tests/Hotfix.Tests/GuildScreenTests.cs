using System;
using System.Linq;
using System.Reflection;
using Dalnoro.App;
using Dalnoro.App.Guild;
using Dalnoro.App.Net;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Enums;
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
        readonly uint roleId = UserManager.roleId, level = UserManager.level;
        readonly string nickname = UserManager.nickname;

        public GuildScreenTests()
        {
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            GlobalLogic.StartHotfix(loop);
            SocketConnection.Pending.Clear();
        }

        public void Dispose()
        {
            UIManager.HideModule("DefaultConfirmMessagePanel");
            UIManager.HideModule("GuildHallPanel");
            UIManager.HideModule("GuildMainPanel");
            UserManager.roleId = roleId;
            UserManager.nickname = nickname;
            UserManager.level = level;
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

        static void CreateGuild()
        {
            UIManager.ShowModule("GuildMainPanel");
            Click(Part("_createGroup/_createBtn"));
            Answer(GuildManager.CreateCommand, new SpTable("Id", 5u));
            UIManager.HideModule("GuildMainPanel");
        }

        // A player with a guild (made on the guild screen's create group, which makes the player its leader) opens the
        // guild screen; the member group's applicants tab asks for the applicants, and the answer fills the list through
        // src's HandleApplyListData.
        [Fact]
        public void TheMemberGroupsApplicantsTabAsksForTheApplicantsAndTheAnswerFillsTheList()
        {
            UserManager.roleId = 8;
            UserManager.nickname = "Bo";
            UserManager.level = 30;
            CreateGuild();
            GuildMember me = GuildManager.currentGuildInfo.me;
            Assert.Equal((GuildRole.Leader, 8u, "Bo", 30u), (me.Role, me.userId, me.nickname, me.level));
            UIManager.ShowModule("GuildMainPanel");

            Click(Part("_memberGroup/_tabContainer").GetChild(1));
            Answer(GuildApplyHandler.ApplyListCommand,
                new SpTable("ApplyList", List(new SpTable("Id", 7u, "Name", "Ann", "Level", 12u))));

            GuildUserInfo applicant = GuildManager.applyHandler.GetApplyUser(7);
            Assert.Equal("Ann", applicant.nickname);
            Assert.Equal(12u, applicant.level);
        }

        // The guild hall's management button opens the guild screen's set group, whose motto button shows src's motto
        // alert (HotGuildSetGroup.OnDesClick).
        [Fact]
        public void TheGuildHallsManagementButtonOpensTheSetGroupWhoseMottoButtonShowsTheMottoAlert()
        {
            CreateGuild();
            UIManager.ShowModule("GuildHallPanel");
            Click(UIManager.GetModule("GuildHallPanel").transform.Find("Container/_manageButton"));
            Click(Part("_setGroup/_desBtn"));

            Assert.Equal("DefaultConfirmMessagePanel", UIManager.ShownAlerts.Last().Key);
            Assert.Equal("公会宣言", UIManager.ShownAlerts.Last().Value.title);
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

        // The server tells that a guild declined the player's application: src tells the listeners it was declined.
        [Fact]
        public void AGuildsDeclineOfTheApplicationIsPassedOnAsADecline()
        {
            bool? accepted = null;
            Action<bool, uint> onAnswer = (isAccept, guildId) => accepted = isAccept;
            GuildManager.applyHandler.OnOtherGuildAcceptOrDecline += onAnswer;
            try
            {
                SocketConnection.Push(GuildApplyHandler.ApplyNotifyCommand, new SpTable("Type", 1, "Id", 3u, "Name", "Calm"));
                Assert.False(accepted);
            }
            finally
            {
                GuildManager.applyHandler.OnOtherGuildAcceptOrDecline -= onAnswer;
                UIManager.HideModule("DefaultAlertPanel");
            }
        }
    }
}
