using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Friends;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Module;

namespace Dalnoro.App.Chat
{
    /// <summary>
    /// The chat panel's private tab (HotChatPanel creates it by name on "PrivateContainer"): one
    /// PrivateChatUserItem row per conversation, and the selected conversation's messages in
    /// ChatNewsItem rows. HotChatPanel sets the two prefabs after creating it and sends what is
    /// typed to selectInfo.
    /// </summary>
    public class PrivateChatGroup : IGameHotFixItemInterface
    {
        public PrivateChatInfo selectInfo;
        public GameObject PrivateChatUserItem;
        public GameObject ChatNewsItem;

        private UIGrid _userGrid;
        private ChatListScrollView _newsList;

        public override void Awake()
        {
            _userGrid = transform.Find("UserScrollView/Grid").GetComponent<UIGrid>();
        }

        public override void OnEnable()
        {
            PrivateChatManager.OnChatInfoList += OnChatInfoList;
            ChatManager.OnChatInfoAdd += OnChatInfoAdd;
        }

        public override void OnDisable()
        {
            PrivateChatManager.OnChatInfoList -= OnChatInfoList;
            ChatManager.OnChatInfoAdd -= OnChatInfoAdd;
        }

        /// <summary>
        /// Opens the conversation with the friend; with no friend the selected one stays, or the
        /// first one is selected when none is.
        /// </summary>
        public void Init(MyFriendInfo friend)
        {
            PrivateChatInfo info = selectInfo;
            if (friend != null)
            {
                info = PrivateChatManager.GetInfo(friend.userId, friend.name);
            }
            else if (info == null)
            {
                foreach (PrivateChatInfo item in PrivateChatManager.infos.Values)
                {
                    info = item;
                    break;
                }
            }
            Select(info);
        }

        private void Select(PrivateChatInfo info)
        {
            selectInfo = info;
            RefreshUserList();
            RefreshNewsList();
        }

        private void RefreshUserList()
        {
            _userGrid.transform.DestroyChildren();
            foreach (PrivateChatInfo info in PrivateChatManager.infos.Values)
            {
                PrivateChatInfo rowInfo = info;
                GameObject row = NGUITools.AddChild(_userGrid.gameObject, PrivateChatUserItem);
                row.transform.Find("NameLabel").GetComponent<UILabel>().text = info.nickname;
                row.transform.Find("Select").gameObject.SetActive(info == selectInfo);
                UIEventListener.Get(row).onClick = (go) => Select(rowInfo);
            }
            _userGrid.Reposition();
        }

        private void RefreshNewsList()
        {
            // Made on first use: the row prefab is set only after this item is created.
            if (_newsList == null)
            {
                _newsList = transform.Find("NewsScrollView").AddComponent<ChatListScrollView>();
                _newsList.ConfigScrollView(ChatNewsItem, ArrangeDirection.Vertical, 0f, 70f, 10f, 1, false);
                _newsList.type = ChatType.Private;
            }
            if (selectInfo == null)
            {
                _newsList.ShowNewsList(new List<ChatInfo>());
                return;
            }
            // A conversation's history is asked for until it has come (HotChatManager fills it and
            // dispatches OnChatInfoList).
            if (!selectInfo.isGetInfo)
            {
                HotChatManager.HotfixLastInfo(ChatType.Private, selectInfo.userId);
            }
            _newsList.ShowNewsList(selectInfo.chatList);
        }

        private void OnChatInfoList(PrivateChatInfo info)
        {
            if (info == selectInfo)
            {
                RefreshNewsList();
            }
        }

        private void OnChatInfoAdd(ChatInfo info)
        {
            // A new private message may start a conversation, and is shown when it is in the
            // selected one.
            if (info.type == ChatType.Private)
            {
                RefreshUserList();
                if (selectInfo != null && selectInfo.chatList.Contains(info))
                {
                    RefreshNewsList();
                }
            }
        }
    }
}
