/*
 * Filters and lays out chat rows for ChatListScrollView. AddChatInfo decides which messages reach
 * the replaced add: System ones only while in a team and not older than the player's join time.
 * Guild ones must match unitNum1 of the panel data on the attached HotfixItem, and other types
 * other than None always pass. HotShowNewsList rebuilds the private news list from a full history,
 * marks rows read, decides per row whether to show a timestamp, then re-initialises the view.
 * Guild lists also skip the automatic scroll-to-bottom.
 */
using System.Collections.Generic;
using Dalnoro.App.Chat;
using Dalnoro.App;
using System;
using Dalnoro.Enums;
using Dalnoro.Module;
using Dalnoro.App.User;
using Dalnoro.App.FriendTeam;
using wxb;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(ChatListScrollView))]
    class HotChatListScrollView
    {
        private static wxb.Hotfix __Hotfix_CheckNeedToScrollToBottom;
        private static wxb.Hotfix __Hotfix_AddChatInfo;

        [ReplaceFunction]
        static void CheckNeedToScrollToBottom(ChatListScrollView source,bool isBottom)
        {
            if (source.type != ChatType.Guild)
            {
                __Hotfix_CheckNeedToScrollToBottom.Invoke(source, isBottom);
            }
        }
        public static void HotfixSetDragAmount(ChatListScrollView source)
        {
            // With fewer than five rows, the private scroll panel's drag amount is reset to zero.
            if (source.datasList.Count < 5)
            {
                (ClassPrivateTool.GetPrivateField(source, "_scrollPanel") as UIScrollView).SetDragAmount(0f, 0f, false);
            }
        }
        [ReplaceFunction]
        static void AddChatInfo(ChatListScrollView source,ChatInfo info)
        {
            if (info.type == ChatType.System)
            {
                if (FriendTeamManager.HasTeam())
                {
                    // The cutoff is the time on the current role's member entry.
                    DateTime addTimeStart = FriendTeamManager.GetMember(UserManager.roleId).time;
                    if (info.date >= addTimeStart)//秒小于就过滤 因为请求是定的时候没有精确秒
                    {
                        __Hotfix_AddChatInfo.Invoke(source, info);
                    }
                }
            }
            else if (info.type != ChatType.None)
            {
                if (info.type == ChatType.Guild)
                {
                    var hotfixItem = source.GetComponent<Dalnoro.Module.HotfixItem>();
                    if (hotfixItem != null && hotfixItem.panel is UIObjectData)
                    {
                        UIObjectData objectData = hotfixItem.panel as UIObjectData;
                        // A guild message passes when either its paramId or its userId equals
                        // unitNum1.
                        if (objectData != null && ( info.paramId == objectData.unitNum1 || info.userId == objectData.unitNum1))
                        {
                            __Hotfix_AddChatInfo.Invoke(source, info);
                        }
                    }
                }
                else
                {
                    __Hotfix_AddChatInfo.Invoke(source, info);
                }
            }
        }

        public static void HotShowNewsList(ChatListScrollView sv, List<ChatInfo> infoList)
        {
            List<ChatInfo> _newsRecordList = ClassPrivateTool.GetPrivateField(sv, "_newsRecordList") as List<ChatInfo>;
            _newsRecordList.Clear();
            bool isShowTime = false;
            // showTime keeps the first entry's date and is written to the private _showTime; with
            // a null or empty list it stays DateTime.MinValue.
            DateTime minValue = DateTime.MinValue;
            DateTime showTime = DateTime.MinValue;

            if (infoList != null)
            {
                for (int i = 0; i < infoList.Count; i++)
                {
                    ChatInfo chatInfo = infoList[i];
                    // The first entry shows its time and sets a bound 600 seconds earlier; with
                    // 12:00, 11:55 and 11:49, 11:55 is above 11:50 and hides its time, while 11:49
                    // shows its time and moves the bound to 11:39.
                    if (i == 0)
                    {
                        isShowTime = true;
                        showTime = chatInfo.date;
                        minValue = showTime.AddSeconds(-600);
                    }
                    else
                    {
                        if (chatInfo.date > minValue)
                        {
                            isShowTime = false;
                        }
                        else
                        {
                            isShowTime = true;
                            minValue = chatInfo.date.AddSeconds(-600);
                        }
                    }
                    chatInfo.isRead = true;
                    chatInfo.isShowTime = isShowTime;
                    _newsRecordList.Add(chatInfo);
                }
            }
            // Reversed after building, so the first entry of infoList ends up last in the view's
            // data.
            _newsRecordList.Reverse();
            ClassPrivateTool.SetPrivateField(sv, "_showTime", showTime);

            sv.SetIndex(true, false);
            sv.Init(_newsRecordList, 0, false);
        }
    }
}
