/*
 * Replaces ToolChatBar methods to add a private-chat unread badge and a chat preview of one or two
 * lines. Init and the two PrivateChatManager events all lead into RefreshPrivateRed, which reads
 * redShowCount. The events are subscribed in OnEnable and removed in OnDisable, and _chatBar holds
 * the enabled bar for them. OnChatNewNoticy selects the toolbar tab for the message's channel and,
 * if the message passes the preview filters, writes it into the preview label, under the previous
 * preview message when room allows. OnChatClick opens ChatPanel with extra arguments when there
 * are unread private messages.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Dalnoro.Defined;
using Dalnoro.App.Item;
using wxb;
using System.Reflection;
using Dalnoro.App.Chat;
using Dalnoro.App.UI;
using Dalnoro.App.Fight;
using Dalnoro.Enums;
using Dalnoro.App.Duplicate;
using Dalnoro.App.User;
using Dalnoro.Module;
using Dalnoro.App.Prefs;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(Module.ToolChatBar))]
    class HotToolChatBar
    {

        /// <summary>
        /// Non-null only between OnEnable and OnDisable; both event handlers check it before
        /// refreshing.
        /// </summary>
        private static Module.ToolChatBar _chatBar;

        private static wxb.Hotfix __Hotfix_Init;
        private static wxb.Hotfix __Hotfix_OnChatNewNoticy;
        private static wxb.Hotfix __Hotfix_OnEnable;
        private static wxb.Hotfix __Hotfix_OnDisable;

        [ReplaceFunction]
        public static void Init(Module.ToolChatBar bar)
        {
            __Hotfix_Init.Invoke(bar);
            RefreshPrivateRed(bar);
        }

        static void RefreshPrivateRed(ToolChatBar bar)
        {
            // Without a RedLabel child, the badge is neither shown nor hidden.
            Transform redLabelTrans = bar.transform.Find("Panel/ChatButton/RedLabel");
            if (redLabelTrans != null)
            {
                int count = PrivateChatManager.redShowCount;
                if (count > 0)
                {
                    redLabelTrans.gameObject.SetActive(true);
                    UILabel label = redLabelTrans.GetComponent<UILabel>();
                    if (label != null)
                    {
                        // Counts above 99 are capped in the text, so 150 shows "99"; a count of
                        // zero or less hides the badge.
                        if (count > 99)
                        {
                            label.text = "99";
                        }
                        else
                        {
                            label.text = count.ToString();
                        }
                    }
                }
                else
                {
                    redLabelTrans.gameObject.SetActive(false);
                }
            }
        }

        [ReplaceFunction]
        static void OnChatNewNoticy(Module.ToolChatBar bar, ChatInfo info)
        {
            // WORLD, GUILD and PRIVATE select their own tabs; any other type falls back to the
            // world tab.
            ItemSelector categorySelector = ClassPrivateTool.GetPrivateField(bar, "_categorySelector") as ItemSelector;
            switch ((ChatType)info.type)
            {
                case ChatType.WORLD:
                    categorySelector.SelectItem((int)PressState.CHAT_TOOLBAR_WORLD);
                    break;
                case ChatType.GUILD:
                    categorySelector.SelectItem((int)PressState.CHAT_TOOLBAR_GUILD);
                    break;
                case ChatType.PRIVATE:
                    categorySelector.SelectItem((int)PressState.CHAT_TOOLBAR_PRIVATE);
                    break;
                default:
                    categorySelector.SelectItem((int)PressState.CHAT_TOOLBAR_WORLD);
                    break;
            }

            DateTime _lastPreviewChatTime = (DateTime)ClassPrivateTool.GetPrivateField(bar, "_lastPreviewChatTime");
            EmojiText _chatPreviewText = ClassPrivateTool.GetPrivateField(bar, "_chatPreviewText") as EmojiText;

            if (info != null)
            {
                // A message passes only if all of its type bits lie inside both 397 and the
                // player's chatPreviewSetting mask, and it is newer than the last preview time.
                if (info != null
                    && ((uint)info.type & 397u & (uint)PrefsManager.chatPreviewSetting) == (uint)info.type
                    && info.date > _lastPreviewChatTime)
                {
                    // A subType with any bit outside 223 is not previewed.
                    if (((int)info.subType & 223) != (int)info.subType)
                    {
                        _lastPreviewChatTime = info.date;
                        return;
                    }

                    if (info.date <= _lastPreviewChatTime)
                    {
                        return;
                    }

                    // Type 4 shows a guild-recruiting line with the guild name. Other types show
                    // the sender name plus the message text, or a voice-message placeholder when
                    // subType is 32.
                    if ((uint)info.type == 4u)
                    {
                        _chatPreviewText.label.text = info.name + ":" + string.Format(LangDefined.GetText("公会[{0}]正在招募成员"), info.guildName);
                    }
                    else
                    {
                        string showTxt = info.name + ":" + ((int)info.subType == 32 ? LangDefined.GetText("[语音消息]") : info.GetDisplayMessage());
                        _chatPreviewText.label.text = "";
                        ChatInfo lastChatInfo = null;
                        // The preceding message is used only when GetLastPreviewInfo holds more
                        // than one entry; its last element is taken.
                        List<ChatInfo> chatInfos = ChatManager.GetLastPreviewInfo();
                        if (chatInfos != null && chatInfos.Count > 1)
                        {
                            lastChatInfo = chatInfos[chatInfos.Count - 1];
                        }

                        // If the new line alone is wider than the label, or there is no previous
                        // message, only the new line is shown. Otherwise both are stacked: a
                        // previous line that is too wide goes through SetEllipsisText and the
                        // label is resized to 238 by 43, then the new line is added on a second
                        // row.
                        if (NGUIText.CalculatePrintedSize(LangDefined.GetText(showTxt)).x > _chatPreviewText.label.width || lastChatInfo == null)
                        {
                            _chatPreviewText.label.text = showTxt;
                        }
                        else
                        {
                            string lastShowTxt = string.Empty;
                            if ((uint)lastChatInfo.type == 4u)
                            {
                                lastShowTxt = lastChatInfo.name + ":" + string.Format(LangDefined.GetText("公会[{0}]正在招募成员"), lastChatInfo.guildName);
                            }
                            else
                            {
                                lastShowTxt = lastChatInfo.name + ":" + ((int)lastChatInfo.subType == 32 ? LangDefined.GetText("[语音消息]") : lastChatInfo.GetDisplayMessage());
                            }

                            if (NGUIText.CalculatePrintedSize(LangDefined.GetText(lastShowTxt)).x > _chatPreviewText.label.width)
                            {
                                bar.CallPrivateMethod("SetEllipsisText", lastShowTxt, _chatPreviewText.label);
                                _chatPreviewText.label.GetComponent<UIWidget>().SetDimensions(238, 43);
                                _chatPreviewText.label.text = _chatPreviewText.label.text + "\r\n" + showTxt;
                            }
                            else
                            {
                                _chatPreviewText.label.text = lastShowTxt + "\r\n" + showTxt;
                            }
                        }


                    }

                    _lastPreviewChatTime = info.date;

                }
            }
        }
        [ReplaceFunction]
        public static void OnEnable(Module.ToolChatBar bar)
        {
            // Base OnEnable runs, then the bar is stored and both PrivateChatManager events are
            // subscribed; OnDisable undoes each of these steps.
            __Hotfix_OnEnable.Invoke(bar);
            _chatBar = bar;
            PrivateChatManager.OnRedChange += OnRedChange;
            PrivateChatManager.OnInitInfo += OnInitInfo;
        }

        [ReplaceFunction]
        public static void OnDisable(Module.ToolChatBar bar)
        {
            __Hotfix_OnDisable.Invoke(bar);
            _chatBar = null;
            PrivateChatManager.OnRedChange -= OnRedChange;
            PrivateChatManager.OnInitInfo -= OnInitInfo;
        }

        static void OnInitInfo()
        {
            // Skips the refresh when an event arrives while no bar is enabled.
            if (_chatBar != null && _chatBar.gameObject != null)
            {
                RefreshPrivateRed(_chatBar);
            }
        }

        static void OnRedChange()
        {
            if (_chatBar != null && _chatBar.gameObject != null)
            {
                RefreshPrivateRed(_chatBar);
            }
        }

        [ReplaceFunction]
        static void OnChatClick(Module.ToolChatBar bar, GameObject go)
        {
            // With unread private messages, ChatPanel opens with the extra arguments false and 2u;
            // otherwise it opens with only true.
            if (PrivateChatManager.redShowCount > 0)
            {
                UIManager.ShowModule("ChatPanel", true, false, 2u);
            }
            else
            {
                UIManager.ShowModule("ChatPanel", true);
            }
        }
    }
} 
