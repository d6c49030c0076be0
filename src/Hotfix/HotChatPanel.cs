/*
 * Replaces parts of ChatPanel to add a private-chat tab and an optional choose-from-list input
 * mode. It works on the panel's private fields through ClassPrivateTool and runs the originals
 * through the __Hotfix_ handles. Static state is shared between calls: Panel tracks the enabled
 * panel between OnEnable and OnDisable, CreateChatTabs builds _privateChatGroup, Init sets
 * _friendInfo from its arguments, and _chooseContainer exists only if isOnlySelectChat was true at
 * Awake. Init picks a tab through RefreshChatTabs before the original Init runs,
 * OnSelectIndexChanged shows the matching input controls, and OnSendButtonClick filters the text
 * and sends it to the private or channel manager.
 */
using Dalnoro.App.Chat;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Module;
using Dalnoro.Mount;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using wxb;
using Dalnoro.Defined;
using Dalnoro.Utils;
using Dalnoro.App.Invitation;
using Dalnoro.App.User;
using Dalnoro.App.Friends;
using Dalnoro.App.FriendTeam;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(ChatPanel))]
    [AutoInitAndRelease]
    class HotChatPanel
    {
        #region Panel Params
        /// <summary>
        /// Read only in Awake. When true, the typed input is shrunk away and a ChatChooseContainer
        /// is used instead; a change affects only panels awakened afterwards.
        /// </summary>
        public static bool isOnlySelectChat;
        /// <summary>
        /// Set in OnEnable and cleared in OnDisable. While it is null, OnDesClick returns at once
        /// and GetChatTypeIndex returns -1.
        /// </summary>
        static ChatPanel Panel;
        /// <summary>
        /// Built in CreateChatTabs when the panel has both PrivateButton and PrivateContainer. It
        /// stays null otherwise, and each private-chat path checks it first.
        /// </summary>
        static PrivateChatGroup _privateChatGroup;
        /// <summary>
        /// Reset and filled on every Init, then passed to the private group each time the Private
        /// tab is selected.
        /// </summary>
        static MyFriendInfo _friendInfo;
        /// <summary>
        /// Non-null only when the panel was awakened in choose mode. Awake nulls it otherwise, so
        /// the null checks elsewhere double as a mode check.
        /// </summary>
        static ChatChooseContainer _chooseContainer;
        static wxb.Hotfix __Hotfix_OnSelectIndexChanged;
        static wxb.Hotfix __Hotfix_Awake;
        static wxb.Hotfix __Hotfix_Init;
        static wxb.Hotfix __Hotfix_CreateChatTabs;
        static wxb.Hotfix __Hotfix_OnEnable;
        static wxb.Hotfix __Hotfix_OnDisable;
        static wxb.Hotfix __Hotfix_OnSendButtonClick;
        #endregion Panel Params

        #region Panel Methods
        /// <summary>
        /// Moves the panel right by chatPadding only when the UI is padded with a positive left
        /// padding. The original Start body is not run.
        /// </summary>
        [ReplaceFunction]
        static void Start(ChatPanel panel)
        {
            var tabBar = ClassPrivateTool.GetPrivateField(panel, "_tabBar") as TabBar;
            if (UIManager.isPadding && UIManager.leftPadding > 0)
            {
                var pos = new Vector3(ProjectDefined.GetInstance().chatPadding, 0, 0);
                panel.transform.localPosition += pos;
            }
        }

        [ReplaceFunction]
        static void OnSelectIndexChanged(ChatPanel panel, int index)
        {
            var tabBar = ClassPrivateTool.GetPrivateField(panel, "_tabBar") as TabBar;
            var tab = tabBar.SelectItem as ChatTab;
            if (tab == null) { return; }
            // The Private tab is handled entirely here. The channel is switched, all four input
            // controls are shown, and the private group is re-initialized with the current
            // _friendInfo. Every other tab goes through the original handler.
            if (tab.type == ChatType.Private)
            {
                ChatManager.ChangeChannel(tab.type);
                var input = ClassPrivateTool.GetPrivateField(panel, "_input") as UIInput;
                var inputSender = ClassPrivateTool.GetPrivateField(panel, "_sendButton") as UISprite;
                var inputerContainer = ClassPrivateTool.GetPrivateField(panel, "_inputContainer") as GameObject;
                var countenanceButton = ClassPrivateTool.GetPrivateField(panel, "_countenanceButton") as UISprite;
                input.gameObject.SetActive(true);
                inputSender.gameObject.SetActive(true);
                inputerContainer.SetActive(true);
                countenanceButton.gameObject.SetActive(true);
                if (_privateChatGroup != null)
                {
                    _privateChatGroup.gameObject.SetActive(true);
                    _privateChatGroup.Init(_friendInfo);
                }
            }
            else
            {
                HotChatPanel.__Hotfix_OnSelectIndexChanged.Invoke(panel, index);
            }
            // On every selection, choose mode is reset: the container is hidden, the input is
            // cleared and the placeholder text is restored.
            if (_chooseContainer != null)
            {
                _chooseContainer.gameObject.SetActive(false);
                _chooseContainer.input.value = string.Empty;
                _chooseContainer.desLabel.text = LangDefined.GetText("点击输入聊天内容...");
            }
            // The record button is hidden after the original handler has run, so it stays hidden
            // on every tab.
            var recordButton = ClassPrivateTool.GetPrivateField(panel, "_recordButton") as AudioRecordButton;
            recordButton.gameObject.SetActive(false);

            if (tab != null)
            {
                // System and TeamInvite tabs hide the send button, input container and emoji
                // button, which leaves those channels read-only from this panel.
                if (tab.type == ChatType.System || tab.type == ChatType.TeamInvite)
                {
                    var inputSender = ClassPrivateTool.GetPrivateField(panel, "_sendButton") as UISprite;
                    var inputerContainer = ClassPrivateTool.GetPrivateField(panel, "_inputContainer") as GameObject;
                    var countenanceButton = ClassPrivateTool.GetPrivateField(panel, "_countenanceButton") as UISprite;
                    inputSender.gameObject.SetActive(false);
                    inputerContainer.SetActive(false);
                    countenanceButton.gameObject.SetActive(false);
                }
            }
        }

        [ReplaceFunction]
        static void Awake(ChatPanel panel)
        {
            // The anchor is set before the original Awake runs.
            UIManager.SetAnchor(panel.transform.Find("MainPanel").gameObject, UIAdaptType.LeftTop);
            __Hotfix_Awake.Invoke(panel);
            if (isOnlySelectChat)
            {
                var input = ClassPrivateTool.GetPrivateField(panel, "_input") as UIInput;
                // The input is scaled to zero rather than deactivated. It stays active and is
                // handed to the container, so OnSendButtonClick still reads its value.
                input.transform.localScale = Vector3.zero;
                var chooseGo = panel.transform.Find("MainPanel/Container/InputContainer/ChooseContainer");
                var desLabelGo = panel.transform.Find("MainPanel/Container/InputContainer/InputLabel2");
                chooseGo.gameObject.SetActive(true);
                desLabelGo.gameObject.SetActive(true);
                // A HotfixItem is created under ChooseContainer with the ChatChooseContainer name
                // and its panel is cast. The container starts hidden and unselected until
                // OnDesClick opens it.
                var item = chooseGo.AddComponent<HotfixItem>();
                item.InitWithHotfixName(typeof(ChatChooseContainer).Name);
                _chooseContainer = item.panel as ChatChooseContainer;
                _chooseContainer.desLabel = desLabelGo.GetComponent<UILabel>();
                _chooseContainer.input = ClassPrivateTool.GetPrivateField(panel, "_input") as UIInput;
                _chooseContainer.gameObject.SetActive(false);
                _chooseContainer.isSelect = false;
            }
            else
            {
                // Cleared because the field is static, so a container from an earlier choose-mode
                // panel is not used by this one.
                _chooseContainer = null;
                var input = ClassPrivateTool.GetPrivateField(panel, "_input") as UIInput;
                input.transform.localScale = Vector3.one;
                var chooseGo = panel.transform.Find("MainPanel/Container/InputContainer/ChooseContainer");
                var desLabelGo = panel.transform.Find("MainPanel/Container/InputContainer/InputLabel2");
                chooseGo.gameObject.SetActive(false);
                desLabelGo.gameObject.SetActive(false);
            }
        }

        [ReplaceFunction]
        public static void Init(ChatPanel panel, object obj = null, bool isResume = false)
        {
            // The tab is chosen from obj before the original Init runs with the same arguments.
            RefreshChatTabs(panel, obj);
            __Hotfix_Init.Invoke(panel, obj, isResume);
        }

        [ReplaceFunction]
        static void CreateChatTabs(ChatPanel panel)
        {
            var tabView = ClassPrivateTool.GetPrivateField(panel, "_tabView") as GameObject;
            // The order of this array is the tab order. Each type needs a <TypeName>Container
            // child holding a "Scroll View" under _tabView and a <TypeName>Button under the tab
            // bar.
            ChatType[] chatType = { ChatType.World, ChatType.Team, ChatType.Guild, ChatType.System, ChatType.TeamChat, ChatType.TeamInvite };
            var itemNewsObject = ClassPrivateTool.GetPrivateField(panel, "_itemNewsObject") as GameObject;
            TabBar tabBar = ClassPrivateTool.GetPrivateField(panel, "_tabBar") as TabBar;
            var tabs = new List<ChatTab>();
            var _scrollList = ClassPrivateTool.GetPrivateField(panel, "_scrollList") as List<ChatListScrollView>;
            // All tab containers start inactive; each container is attached to its tab below as
            // that tab's select object.
            NGUITools.SetActiveChildren(tabView.gameObject, false);
            int index;
            ChatType ct;
            ChatListScrollView sv;
            ChatTab tab;

            for (index = 0; index < chatType.Length; index++)//chatType是一种类型的频道列表
            {
                ct = chatType[index];
                sv = tabView.transform.Find(ChatType.GetTypeName((uint)ct) + "Container").Find("Scroll View").AddComponent<ChatListScrollView>();
                sv.isImmediately = true;
                sv.immediatelyNum = 5;
                sv.ConfigScrollView(itemNewsObject, ArrangeDirection.Vertical, 0f, 70f, 10f, 1, false);
                sv.type = ct;
                sv.ShowNewsList(ChatManager.GetChatList(ct));
                // Each list is appended to the panel's own _scrollList, so the original panel code
                // sees these lists too.
                _scrollList.Add(sv);
                tab = new ChatTab(tabBar.transform.Find(ChatType.GetTypeName((uint)ct) + "Button").gameObject);
                tab.AddSelectObject(sv.transform.parent.gameObject);
                tab.type = ct;
                tabs.Add(tab);
            }
            // The Private tab is added after the six channel tabs, and only when PrivateButton
            // exists. Without a PrivateContainer the tab is still added, but with no select object
            // and no private group.
            var privateButton = tabBar.transform.Find("PrivateButton");
            if (privateButton != null)
            {
                var pTab = new ChatTab(privateButton.gameObject);
                privateButton = tabView.transform.Find("PrivateContainer");
                if (privateButton != null)
                {
                    pTab.AddSelectObject(privateButton.gameObject);
                    // An existing HotfixItem is reused and only initialized when it has no panel,
                    // so repeated calls keep the same PrivateChatGroup instance.
                    var item = privateButton.GetComponent<HotfixItem>();
                    if (item == null)
                    {
                        item = privateButton.AddComponent<HotfixItem>();
                    }
                    if (item.panel == null)
                    {
                        item.InitWithHotfixName(typeof(PrivateChatGroup).Name);
                    }
                    _privateChatGroup = item.panel as PrivateChatGroup;
                    //以上类为新增  下面新加的三行也是为了初始化PrivateChatGroup的prefab  必须加
                    var _prefabMount = ClassPrivateTool.GetPrivateField(panel, "_prefabMount") as PrefabMount;
                    // Both item prefabs come from the panel's PrefabMount and are assigned before
                    // the group is used to show messages or users.
                    _privateChatGroup.ChatNewsItem = _prefabMount.GetGameObject("PrivateChatNewsItem");
                    _privateChatGroup.PrivateChatUserItem = _prefabMount.GetGameObject("PrivateChatUserItem");
                }
                pTab.type = ChatType.Private;
                tabs.Add(pTab);
            }
            tabBar.Initialize(tabs);
        }

        [ReplaceFunction]
        static void OnEnable(ChatPanel panel)
        {
            Panel = panel;//控件稳定可复用，所以当前打开的面板才是我们正在使用的面板
            __Hotfix_OnEnable.Invoke(panel);
            // The click handler is added on enable and removed in OnDisable, so it is attached
            // once per enable cycle.
            if (_chooseContainer != null)
            {
                UIEventListener.Get(_chooseContainer.desLabel.gameObject).onClick += OnDesClick;
            }
        }

        [ReplaceFunction]
        static void OnDisable(ChatPanel panel)
        {
            Panel = null;//控件稳定可复用，所以当前打开的面板才是我们正在使用的面板
            __Hotfix_OnDisable.Invoke(panel);
            if (_chooseContainer != null)
            {
                UIEventListener.Get(_chooseContainer.desLabel.gameObject).onClick -= OnDesClick;
            }
        }

        /// <summary>
        /// Picks a choose-data id from the current tab: Guild uses 5, TeamChat uses 6, and every
        /// other tab (or none) uses 4. For example, the Guild tab calls GetData(5). The container
        /// then opens anchored at its bottom.
        /// </summary>
        private static void OnDesClick(GameObject go)
        {
            if (Panel == null) { return; }
            uint desId = 4;
            var tab = (ClassPrivateTool.GetPrivateField(Panel,"_tabBar") as TabBar).SelectItem as ChatTab;
            if (tab != null)
            {
                if (tab.type == ChatType.Guild)
                {
                    desId = 5;
                }
                else if (tab.type == ChatType.TeamChat)
                {
                    desId = 6;
                }
            }
            OpenChooseDesPanelParm parm = OpenChooseDesPanelParm.GetData(desId);
            parm.chooseCallback = (data) =>
            {
            };
            _chooseContainer.gameObject.SetActive(true);
            _chooseContainer.Init(parm, UIWidget.Pivot.Bottom);
        }

        /// <summary>
        /// obj counts only when it is an object[] of at least three entries. If args[2] is a
        /// MyFriendInfo, the target is Private with that friend; if it is a uint, that value is the
        /// chat type. Anything else leaves type 0, meaning no explicit target.
        /// </summary>
        static void RefreshChatTabs(ChatPanel panel,object obj)
        {
            _friendInfo = null;
            ChatType type = 0;
            if (obj is object[])
            {
                object[] args = (obj as object[]);
                if (args != null && args.Length >= 3)
                {
                    if (args[2] is MyFriendInfo)
                    {
                        _friendInfo = args[2] as MyFriendInfo;
                        type = ChatType.Private;
                    }
                    else if (args[2] is uint)
                    {
                        type = (ChatType)((uint)args[2]);
                    }
                }
            }
            var tabBar = ClassPrivateTool.GetPrivateField(panel, "_tabBar") as TabBar;
            // The TeamChat button is visible only with a team, and the TeamInvite button only
            // without one. This is re-evaluated on every Init.
            tabBar.transform.Find(ChatType.GetTypeName((uint)ChatType.TeamChat) + "Button").gameObject.SetActive(FriendTeamManager.HasTeam());
            tabBar.transform.Find(ChatType.GetTypeName((uint)ChatType.TeamInvite) + "Button").gameObject.SetActive(!FriendTeamManager.HasTeam());

            ChatTab ctem = tabBar.SelectItem as ChatTab;
            // An explicit target is selected by index. If it is already selected,
            // OnSelectIndexChanged is run directly, so its contents still refresh when the index
            // does not change. Indices outside the tab list are ignored.
            if (type > 0)
            {
                int tempindex = (int)ClassPrivateTool.CallPrivateMethod(panel, "GetChatTypeIndex", new object[] { type });
                if (tempindex >= 0 && tempindex < tabBar.items.Count)
                {
                    if (tabBar.SelectIndex != tempindex)
                    {
                        tabBar.SelectIndex = tempindex;
                    }
                    else
                    {
                        OnSelectIndexChanged(panel, tempindex);
                    }
                }
            }
            else if (ctem != null && ctem.type == ChatType.Private)
            {
                // The Private tab is already selected and there is no explicit target, so
                // selection is rerun to re-init the private group. The private path reads the
                // selected tab, not the index passed in.
                int tempindex = (int)ClassPrivateTool.CallPrivateMethod(panel, "GetChatTypeIndex", new object[] { type });
                OnSelectIndexChanged(panel, tempindex);
            }
            else if (tabBar.SelectItem != null && !tabBar.SelectTarget.activeSelf)
            {
                // If the selected tab's target has become inactive, selection falls back to the
                // first tab. An example is TeamChat after the button toggles above.
                tabBar.SelectIndex = 0;
            }
            // -1 means nothing is selected, so the first tab is chosen.
            if (tabBar.SelectIndex == -1)
            {
                tabBar.SelectIndex = 0;
            }
            // The buttons may have been toggled above, so the grid is repositioned to close gaps.
            var grid = tabBar.GetComponent<UIGrid>();
            if (grid != null)
            {
                grid.Reposition();
            }
        }

        /// <summary>
        /// Linear search over the enabled panel's tabs. It returns the first tab whose type
        /// matches, or -1 when no panel is enabled or no tab matches.
        /// </summary>
        static int GetChatTypeIndex(ChatType type)
        {
            if (Panel == null) { return -1; }
            var tabBar = ClassPrivateTool.GetPrivateField(Panel, "_tabBar") as TabBar;
            for (int i = 0; i < tabBar.items.Count; i++)
            {
                var ctab = tabBar.items[i] as ChatTab;
                if (ctab != null && ctab.type == type)
                {
                    return i;
                }
            }
            return -1;
        }

        [ReplaceFunction]
        static void OnSendButtonClick(ChatPanel panel, GameObject go)
        {
            var tabBar = ClassPrivateTool.GetPrivateField(panel, "_tabBar") as TabBar;
            var tab = tabBar.SelectItem as ChatTab;
            // Private messages need a selected conversation. Without one, a tip is shown, nothing
            // is sent and the input is kept.
            if (tab.type == ChatType.Private)
            {
                if (_privateChatGroup == null || _privateChatGroup.selectInfo == null)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("当前没有会话,请前往好友界面开启会话"));
                    return;
                }
            }
            var input = ClassPrivateTool.GetPrivateField(panel, "_input") as UIInput;
            if (!string.IsNullOrEmpty(input.value))
            {
                // The text is trimmed and passed through FilterChatString before any other check.
                var str = input.value.Trim().FilterChatString();
                var isInvitationCode = false;
                // The player's own invitation code is swapped for "[[" before the forbidden-word
                // filter and swapped back afterwards, so the filter never sees the code. For
                // example, "join ABC" with code ABC becomes "join [[", then after filtering "join
                // " followed by HotChatManager.InvitationCode.
                if (!string.IsNullOrEmpty(InvitationManager.code))
                {
                    var oriStr = str;
                    str = str.Replace(InvitationManager.code, "[[");
                    if (!str.Equals(oriStr))
                    {
                        isInvitationCode = true;
                    }
                }
                str = ForbiddenDefined.GetInstance().GetSafeText(str);
                // Text that is empty after filtering is not sent; a tip is shown and the input is
                // kept.
                if (string.IsNullOrEmpty(str))
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("无法发送空消息"));
                    return;
                }
                if (tab != null)
                {
                    if (isInvitationCode)
                    {
                        str = str.Replace("[[", HotChatManager.InvitationCode);
                    }
                    if (tab.type == ChatType.Private)
                    {
                        if (_privateChatGroup != null)
                        {
                            PrivateChatManager.SendChatMessage(str, _privateChatGroup.selectInfo);
                        }
                    }
                    else
                    {
                        ChatManager.SendChatMessage(str, tab.type);
                    }
                }
                // The input is cleared whenever non-empty filtered text got this far, and the
                // choose-mode placeholder is restored.
                input.value = string.Empty;
                if (_chooseContainer != null)
                {
                    _chooseContainer.desLabel.text = LangDefined.GetText("点击输入聊天内容...");
                }
            }
        }
        #endregion Panel Methods
    }
}
