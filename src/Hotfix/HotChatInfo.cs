/*
 * Adjusts chat entries after parsing and decides the text shown for them. ParseExtend turns guild
 * invites into clickable world recruit messages and forces the System type when the payload says
 * so. It then runs SetFriendTeam, so a payload marked System also gets the team handling.
 * GetDisplayMessage formats recruit and share entries, colours test messages red, and returns a
 * special '@' pattern untouched. Other default messages are sent through IntroductionDefined's
 * hypertext lookup, and anything else goes to the replaced method.
 */
using Dalnoro;
using Dalnoro.App;
using Dalnoro.App.Chat;
using Dalnoro.App.Duplicate;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.TimeDate;
using Dalnoro.App.User;
using Dalnoro.Channel;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using Dalnoro.Utils;
using Qingame.Sproto;
using System;
using Dalnoro.App.UI;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ChatInfo))]
    class HotChatInfo
    {
        private static wxb.Hotfix __Hotfix_GetDisplayMessage;

        /// <summary>
        /// A null info is ignored; obj is read only when info is present.
        /// </summary>
        [ReplaceFunction]
        public static void ParseExtend(ChatInfo info, SpObject obj, string commandId = null)
        {
            if (info != null)
            {
                SetRecruit(info);
                if (obj["Type"] != null && obj["Type"].AsUint() == (uint)ChatType.System)
                {
                    info.type = ChatType.System;
                }
                SetFriendTeam(info, obj);
            }
        }
        public static void SetRecruit(ChatInfo info)
        {
            // Only Invite entries change; they become World messages with subtype Recruit, built
            // from guild level and guild name.
            if (info != null && info.type == ChatType.Invite)
            {
                info.type = ChatType.World;
                info.message = string.Format(LangDefined.GetText("[c][009007]{0}[-][/c]级公会[c][009007]{1}[-][/c]正在招募成员"), info.guildlevel, info.guildName);
                info.subType = ChatSubType.Recruit;
                info.isCanClick = true;
                info.isOther = true;
            }
        }
        [ReplaceFunction]
        public static string GetDisplayMessage(ChatInfo info)
        {
            if (info != null)
            {
                if (info.subType == ChatSubType.Recruit)
                {
                    return String.Format(LangDefined.GetText("[c][009007]{0}[-][/c]级公会[c][009007]{1}[-][/c]\n正在招募成员,欢迎各位萌主大大加入!\n[c][cb1b12][点击申请][-][/c]"), info.guildlevel, info.guildName);
                }
                else if (info.subType == ChatSubType.Share)
                {
                    return String.Format(HotProjectDefined.chatShareContent, info.name);
                }
                else if (info.subType == ChatSubType.Default)
                {
                    if (info.type == ChatType.Test)
                    {
                        return TextColorUtil.GetRed(info.message);
                    }
                    else
                    {
                        // The raw text is kept when it is a run of five-character tokens shaped
                        // "@xxx}": "@ab1}@cd2}" has length 10 and splits into an empty first part,
                        // then "ab1}" and "cd2}".
                        if (info.message.Contains("@") && info.message.Length % 5 == 0)
                        {
                            string[] arr = info.message.ToStringArray('@');
                            if (arr != null && arr.Length >= 2 && string.IsNullOrEmpty(arr[0]))
                            {
                                bool isBad = false;
                                for (int i = 1; i < arr.Length; i++)
                                {
                                    string str = arr[i];
                                    // Any part that is not four characters long, or lacks '}' as
                                    // its fourth character, sends the message to the lookup below.
                                    if (str.Length != 4 || str[3] != '}')
                                    {
                                        isBad = true;
                                    }
                                }
                                if (isBad == false)
                                {
                                    return info.message;
                                }
                            }
                        }
                        // Share and System types get their own hypertext type; every other type
                        // uses ChatHyperText.
                        uint type = (uint)IntroductionType.ChatHyperText;
                        if (info.type == ChatType.Share)
                        {
                            type = (uint)IntroductionType.ChatHyperShare;
                        }
                        else if (info.type == ChatType.System)
                        {
                            type = (uint)IntroductionType.ChatHyperSystem;
                        }
                        return IntroductionDefined.Instance().GetDes(info.message, type).des;
                    }
                }
            }
            // A null info, and subtypes other than Recruit, Share and Default, fall through to the
            // replaced method.
            return (string)__Hotfix_GetDisplayMessage.Invoke(info);
        }
        /// <summary>
        /// Only System and FriendTeam entries are changed; other types pass through untouched.
        /// </summary>
        public static void SetFriendTeam(ChatInfo info, SpObject obj)
        {
            if (info.type == ChatType.System)
            {
                // A System payload with Param becomes a "joined team" notice; passHotData.Add
                // expects no JoinTeam key on this info yet.
                if (obj["Param"] != null)
                {
                    info.type = ChatType.System;
                    if (obj["UserId"] != null)
                    {
                        info.userId = obj["UserId"].AsUint();
                    }
                    info.isOther = true;
                    if (obj["Name"] != null)
                    {
                        info.name = obj["Name"].AsString();
                    }

                    info.passHotData.Add("JoinTeam", "");
                    info.message = String.Format(LangDefined.GetText("[c][009007]{0}[-][/c]加入小队"), info.name);
                    // Without a Date field, the current server local time is used.
                    info.date = obj["Date"] != null ? TimeUtil.ToServerLocalDateTime(obj["Date"].AsLong()) : TimeManager.GetServerLocalDateTime();
                }
                else
                {
                    // Without Param, a message starting with the #TeamRecruitmentLog# marker has
                    // the marker removed and the rest used as the team name, so
                    // "#TeamRecruitmentLog#Alpha" gives Alpha.
                    if (info.message.IndexOf("#TeamRecruitmentLog#") == 0)
                    {
                        info.message = String.Format(LangDefined.GetText("小队[c][009007]{0}[-][/c]正在招募成员,欢迎各位萌主大大加入!"), info.message.Replace("#TeamRecruitmentLog#", string.Empty));
                    }
                }
            }
            else if(info.type == ChatType.FriendTeam)
            {
                // FriendTeam entries take the team name from Param1, which stays empty when
                // absent, and become clickable.
                string name = string.Empty;
                if (obj["Param1"] != null)
                {
                    name = obj["Param1"].AsString();
                }
                info.message = String.Format(LangDefined.GetText("小队[c][009007]{0}[-][/c]正在招募成员,欢迎各位萌主大大加入!\n[c][cb1b12][点击申请][-][/c]"),name);
                info.isCanClick = true;
            }
        }
    }
}
