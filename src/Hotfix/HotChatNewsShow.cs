/*
 * Replaces parts of the ChatNewsShow chat row through the wxb hotfix attributes, reading the row's
 * private fields by name with ClassPrivateTool and running the replaced methods' own bodies
 * through the stored __Hotfix_ handles. RefreshUI lets the original refresh build the row first,
 * then overrides the header for system and team-notice messages, or adds title, honor and level
 * for player messages. OnMessageClick sends clickable messages to one of four handlers chosen by
 * subType or type, and falls back to the original click otherwise. ParseMessageLabel shows
 * non-clickable messages as plain text with their hit box disabled, leaving clickable ones to the
 * original parser.
 */
using UnityEngine;
using wxb;
using Dalnoro.App.Chat;
using Dalnoro.App.Login;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Enums;
using Dalnoro.Module;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(ChatNewsShow))]
    [AutoInitAndRelease]
    class HotChatNewsShow
    {
        /// <summary>
        /// Handle to the original RefreshUI. It is invoked in the middle of the replacement, so the
        /// stock layout is built first and everything after it only overrides that layout.
        /// </summary>
        static wxb.Hotfix __Hotfix_RefreshUI;
        /// <summary>
        /// Handle to the original click handler, used for every message that no branch in
        /// OnMessageClick claims.
        /// </summary>
        static wxb.Hotfix __Hotfix_OnMessageClick;
        /// <summary>
        /// Handle to the original parser, used only for clickable messages.
        /// </summary>
        static wxb.Hotfix __Hotfix_ParseMessageLabel;

        #region Panel Methods
        [ReplaceFunction]
        static void RefreshUI(ChatNewsShow show)
        {
            // The head icon is cleared before the original refresh runs, so the refresh starts
            // from an empty icon rather than whatever this row showed last.
            PlayerHeadIcon icon = ClassPrivateTool.GetPrivateField(show, "_icon") as PlayerHeadIcon;
            icon.Clear();
            HotChatNewsShow.__Hotfix_RefreshUI.Invoke(show);
            // _info is read after the original refresh. When it is null, nothing below runs and
            // the original layout stays as it is.
            var info = ClassPrivateTool.GetPrivateField(show, "_info") as ChatInfo;
            if (info != null)
            {
                var nameLabel = ClassPrivateTool.GetPrivateField(show, "_nameLabel") as UILabel;
                // A TeamChat message counts as a team notice only when passHotData carries a
                // JoinTeam entry. Such messages take the same header path as Team messages from
                // userId 0.
                var isTeamChat = info.type == ChatType.TeamChat && info.passHotData.ContainsKey("JoinTeam");
                // System messages, and World messages with userId 0, get the system header. For
                // example, a World message from userId 0 shows chatSystemName instead of a player
                // name.
                if (info.type == ChatType.System || (info.type == ChatType.World && info.userId == 0))
                {
                    // When chatSystemHeadId is 0, this branch leaves the name label and icon as
                    // the original refresh set them, and only hides the title and honor.
                    if (HotProjectDefined.chatSystemHeadId != 0)
                    {
                        var systemLabel = ClassPrivateTool.GetPrivateField(show, "_systemLabel") as UILabel;
                        nameLabel.gameObject.SetActive(false);
                        icon.gameObject.SetActive(true);
                        systemLabel.gameObject.SetActive(true);
                        systemLabel.text = HotProjectDefined.chatSystemName;
                        icon.Init(HotProjectDefined.chatSystemHeadId, HotProjectDefined.chatSystemBorderId);
                        // A system header has no level, so any level text left from a player
                        // message is blanked.
                        icon.levelLabel = string.Empty;
                    }
                    UIUtil.HideTitle(show.transform.Find("TitleShowExtend"));
                    HotfixUIUtil.HideHonor(show.transform.Find("HonorShowExtend"));
                }
                else if ((info.type == ChatType.Team && info.userId == 0) || isTeamChat)
                {
                    // Same header as the system branch when a system head is configured. Without
                    // one, the else branch shows a text-only label with no icon.
                    if (HotProjectDefined.chatSystemHeadId != 0)
                    {
                        var systemLabel = ClassPrivateTool.GetPrivateField(show, "_systemLabel") as UILabel;
                        nameLabel.gameObject.SetActive(false);
                        icon.gameObject.SetActive(true);
                        systemLabel.gameObject.SetActive(true);
                        systemLabel.text = HotProjectDefined.chatSystemName;
                        icon.Init(HotProjectDefined.chatSystemHeadId, HotProjectDefined.chatSystemBorderId);
                        icon.levelLabel = string.Empty;
                    }
                    else
                    { 
                        // The localized system label is shown and the head icon is hidden, because
                        // there is no configured head to display.
                        var systemLabel = ClassPrivateTool.GetPrivateField(show, "_systemLabel") as UILabel;
                        nameLabel.gameObject.SetActive(false);
                        icon.gameObject.SetActive(false);
                        systemLabel.gameObject.SetActive(true);
                        systemLabel.text = Defined.LangDefined.GetText("[系 统]");
                    }
                    UIUtil.HideTitle(show.transform.Find("TitleShowExtend"));
                    HotfixUIUtil.HideHonor(show.transform.Find("HonorShowExtend"));
                }
                else
                {
                    // Player messages show the title and honor stored on the message itself, in
                    // the TitleShowExtend and HonorShowExtend children.
                    UIUtil.AddTitle(show.transform.Find("TitleShowExtend"), info.titleId, false, 2, (byte)1);
                    HotfixUIUtil.AddHonor(show.transform.Find("HonorShowExtend"), info.honorId, false, 2, 1);
                    if (icon != null)
                    {
                        // The player's level is written as plain digits on the head icon, for
                        // example level 35 becomes "35".
                        icon.levelLabel = info.level.ToString();
                    }
                }
                // Name text is set by type after the header branches. Team names get the area of
                // serverId appended after a middle dot, giving "Name·<area>". System, TeamChat and
                // TeamInvite rows keep whatever name text the original refresh wrote.
                if (info.type == ChatType.Team)
                {
                    nameLabel.text = info.name + "·" + LoginManager.GetAreaShow(info.serverId);
                }
                else if (info.type == ChatType.World)
                {
                    nameLabel.text = info.name;
                }
                else if (info.type == ChatType.Private)
                {
                    nameLabel.text = info.name;
                }
            }
        }

        [ReplaceFunction]
        static void OnMessageClick(ChatNewsShow show, GameObject go)
        {
            ChatInfo info = ClassPrivateTool.GetPrivateField(show, "_info") as ChatInfo;
            // Only clickable messages are routed here. subType is compared with ChatType values as
            // integers, and the first match wins, so the type check for TeamInvite is reached only
            // when subType matches none of the three values.
            if (info != null && info.CanClick)
            {
                // subType TeamChat opens a module named in param, subType Private applies to a
                // guild, and subType TeamInvite binds an invitation code.
                if ((int)info.subType == (int)ChatType.TeamChat)
                {
                    ClickOpenModule(info);
                    return;
                }
                else if ((int)info.subType == (int)ChatType.Private)
                { 
                    ClickRecruitGuild(info);
                    return;
                }
                else if ((int)info.subType == (int)ChatType.TeamInvite)
                {
                    ClickCode(info);
                    return;
                }
                else if (info.type == ChatType.TeamInvite)
                {
                    // A TeamInvite-type message whose subType matched nothing above applies to
                    // join a friend team.
                    ClickTeamInvite(info);
                    return;
                }
            }
            // Non-clickable messages, a null _info and unmatched clickable messages all end here
            // in the original handler.
            HotChatNewsShow.__Hotfix_OnMessageClick.Invoke(show, go);
        }

        /// <summary>
        /// The message text itself is sent as the code to bind. If an invitation is already bound
        /// (buidInfo non-null), a tip is shown and no request is made.
        /// </summary>
        private static void ClickCode(ChatInfo info)
        {
            if (App.Invitation.InvitationManager.buidInfo != null)
            {
                UIManager.ShowFloatTips(Defined.LangDefined.GetText("您已经绑定邀请,无法再绑定"));
                return;
            }
            App.Invitation.InvitationManager.ReqBuidUser(info.message);
        }

        /// <summary>
        /// Does nothing when the friend-team feature is not open. Otherwise it refuses with a tip
        /// if the player already has a team, else it applies to the team whose id is the message's
        /// paramId.
        /// </summary>
        private static void ClickTeamInvite(ChatInfo info)
        {
            if (App.FriendTeam.FriendTeamManager.IsOpen())
            {
                if (App.FriendTeam.FriendTeamManager.HasTeam())
                {
                    UIManager.ShowFloatTips(Defined.LangDefined.GetText("您已经加入队伍了"));
                    return;
                }
                App.FriendTeam.FriendTeamManager.ReqApplyTeam(new App.FriendTeam.FriendAddTeamInfo { id = info.paramId });
            }
        }

        /// <summary>
        /// param holds a module name at index 1 and that module's argument at index 2; only
        /// HeroMainPanel is handled. For example, param {x, "HeroMainPanel", "1203"} looks up
        /// unitId 1203 in heroStateList and opens it in view mode. An id of 0, a missing third
        /// entry or an unknown hero opens nothing.
        /// </summary>
        static void ClickOpenModule(ChatInfo info)
        {
            if (HotfixCheckNotOpenInFight()) return;
            if (info.param == null || info.param.Length <= 1)
            {
                return;
            }
            if ("HeroMainPanel" == info.param[1])//打开英雄界面
            {
                if (info.param.Length >= 3)
                {
                    uint heroId = info.param[2].ToUInt32();
                    if (heroId != 0)
                    {
                        HeroInfo hero = HeroManager.heroStateList.Find(p => p.unitId == heroId);
                        if (hero != null)
                        {
                            UIManager.ShowModule("HeroMainPanel", new object[] { (byte)HeroUIOpenType.VIEW_LOOK, hero, null });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true after showing a tip when the current scene is a fight scene. Callers return
        /// straight away on true, so nothing opens during a fight.
        /// </summary>
        private static bool HotfixCheckNotOpenInFight()
        {
            if (SceneType.IsFightScene(App.Scene.SceneManager.currentType))
            {
                UIManager.ShowFloatTips(Defined.LangDefined.GetText("战斗场景中无法进行该操作！"));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Blocked during a fight, and silently ignored until the guild function is unlocked. A
        /// player already in a guild gets a tip that tells apart the same guild from another guild.
        /// Otherwise a join request goes out with the message's paramId, guildName and level.
        /// </summary>
        static void ClickRecruitGuild(ChatInfo info)
        {
            if (HotfixCheckNotOpenInFight()) return;

            if (App.User.LevelOpenVerify.IsOpen(FuncFixedId.Guild))
            {
                if (App.Guild.GuildManager.currentGuildInfo != null)
                {
                    if (App.Guild.GuildManager.currentGuildInfo.id == info.paramId)
                    {
                        UIManager.ShowFloatTips(Defined.LangDefined.GetText("您已经加入该公会了"));
                    }
                    else
                    {
                        UIManager.ShowFloatTips(Defined.LangDefined.GetText("您已经加入公会了，不能继续申请加入公会！"));
                    }
                    return;
                }
                App.Guild.GuildManager.JoinGuild(info.paramId, info.guildName, info.level);
            }
        }

        [ReplaceFunction]
        static void ParseMessageLabel(ChatNewsShow show)
        {
            var info = ClassPrivateTool.GetPrivateField(show, "_info") as ChatInfo;
            // Non-clickable messages skip the original parser entirely. Their audio object is
            // hidden, the display text is set directly, and the background collider is turned off
            // so taps on it do nothing.
            if (!info.CanClick)
            {
                var audioObject = ClassPrivateTool.GetPrivateField(show, "_audioObject") as GameObject;
                audioObject.gameObject.SetActive(false);
                
                var newsLabel = ClassPrivateTool.GetPrivateField(show, "_newsLabel") as EmojiText;
                var bgBox = ClassPrivateTool.GetPrivateField(show, "_bgBox") as GameObject;
                newsLabel.emojiText = info.GetDisplayMessage();
                bgBox.GetComponent<BoxCollider>().enabled = false;
                // The row length is taken from the label's height after the text is set, so it
                // matches the rendered message.
                show.length = newsLabel.label.height;
                return;
            }
            HotChatNewsShow.__Hotfix_ParseMessageLabel.Invoke(show);
        }
        #endregion Panel Methods
    }
}
