/*
 * Adds two more mail categories, GM (type 2) and guild (type 3), to the mail panel's system and
 * private tabs by replacing the MailPanel methods marked [ReplaceFunction]. Each replacement
 * either handles GM and guild mail itself, using the scroll views Awake adds under "MailGmView"
 * and "MailGuildView", or passes the call to MailPanel's own method through the matching __Hotfix_
 * handle. Private panel members are read and called by name through reflection helpers, so
 * renaming them on MailPanel breaks these lookups at run time. OnEnable records the live panel in
 * _panel and OnDisable clears it; timer and event callbacks check it before touching the UI. Tab
 * index and mail type are converted only through GetMailTypeByIndex and GetIndexByMailType.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.App;
using Dalnoro.App.Mail;
using Dalnoro.Defined;
using Dalnoro.Module;
using Dalnoro.App.Util;
using System.Linq;
using Qingame.Utils;
using Qingame;
using wxb;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// The static methods here take the MailPanel instance as their first parameter and stand in
    /// for its methods of the same name; the class holds no per-instance state, so the static
    /// fields below are shared by whichever panel is currently enabled.
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(MailPanel))]
    public class HotMailPanel
    {
        /// <summary>
        /// The panel that is currently enabled. OnEnable sets it and OnDisable clears it. The
        /// unread-count and delayed-refresh callbacks check it for null, because they can run when
        /// no panel is open.
        /// </summary>
        static MailPanel _panel;

        /// <summary>
        /// Mail type codes for GM and guild mail. They are compared against MailInfo.type, the byte
        /// passed with new-mail notifications and the values returned by GetMailTypeByIndex.
        /// </summary>
        const byte MAIL_TYPE_GM = 2;
        const byte MAIL_TYPE_GUILD = 3;

        /// <summary>
        /// Handles that run MailPanel's own method of the matching name. A replacement calls one
        /// either before adding its own steps or for the mail types it does not handle itself.
        /// </summary>
        static wxb.Hotfix __Hotfix_OnDisable;
        static wxb.Hotfix __Hotfix_OnEnable;
        static wxb.Hotfix __Hotfix_OnNewNofity;
        static wxb.Hotfix __Hotfix_Init;
        static wxb.Hotfix __Hotfix_Awake;
        static wxb.Hotfix __Hotfix_UpdateMailCount;
        static wxb.Hotfix __Hotfix_GetCurrentType;
        static wxb.Hotfix __Hotfix_isContainMailId;
        static wxb.Hotfix __Hotfix_OnMailRemoved;
        static wxb.Hotfix __Hotfix_SortList;
        static wxb.Hotfix __Hotfix_SelectFristItem;
        static wxb.Hotfix __Hotfix_AddMailList;
        static wxb.Hotfix __Hotfix_UpdatePerTime;
        static wxb.Hotfix __Hotfix_UpdateLeftView;
        static wxb.Hotfix __Hotfix_MailManager_OnRemoveAllReadAndGetedMail;
        static wxb.Hotfix __Hotfix_AddMailInfo;
        static wxb.Hotfix __Hotfix_StopLoadingNext;

        //邮件推送延迟更新类型，同时主要用于判断时间超过后是否在当前类别下才处理
        static int pushNewType = -1;

        /// <summary>
        /// Undoes everything OnEnable set up, after MailPanel's own disable has run, so each enable
        /// and disable pair leaves no handler attached twice.
        /// </summary>
        [ReplaceFunction]
        public static void OnDisable(MailPanel panel)
        {
            __Hotfix_OnDisable.Invoke(panel);

            (panel.transform.Find("MailGmView").GetComponent<MailItemSV>()).OnItemSelectEvent -= Sv_OnItemSelectEvent;
            (panel.transform.Find("MailGuildView").GetComponent<MailItemSV>()).OnItemSelectEvent -= Sv_OnItemSelectEvent;

            Transform qqBtn = panel.transform.Find("Right/QQ");
            if (qqBtn != null)
            {
                // Removed whenever the button exists, although OnEnable adds it only when joining
                // groups is allowed; removing a delegate that was never added leaves the event
                // unchanged.
                UIEventListener.Get(qqBtn.gameObject).onClick -= OnJoinQQGroup;
            }

            Transform feedbackBtn = panel.transform.Find("Right/FeedbackBtn");
            if(feedbackBtn != null)
            {
                UIEventListener.Get(feedbackBtn.gameObject).onClick -= OnClickFeedBack;
            }

            // Cancels any delayed refresh pending from OnNewNofity so the timer cannot fire
            // against a closed panel.
            Tick.RemoveTimeoutInvoke(OnPushNewTime);

            _panel = null;

            pushNewType = -1;
            MailManager.OnUnReadCountChanged -= MailManager_OnUnReadCountChanged;

            // Clears the loading flag so that, on the next open, UpdatePerTime and OnMailRemoved
            // are not blocked from requesting more pages.
            panel.SetPrivateField("isLoadingNext", false);
        }

        /// <summary>
        /// Stores the panel before running MailPanel's own enable. It then sets the mask alpha,
        /// subscribes item selection on both added list views and wires the QQ and feedback
        /// buttons. Every subscription here has a matching removal in OnDisable.
        /// </summary>
        [ReplaceFunction]
        public static void OnEnable(MailPanel panel)
        {
            _panel = panel;

            __Hotfix_OnEnable.Invoke(panel);

            panel.maskAlpha = 0.7f;

            (panel.transform.Find("MailGmView")).GetComponent<MailItemSV>().OnItemSelectEvent += Sv_OnItemSelectEvent;
            (panel.transform.Find("MailGuildView")).GetComponent<MailItemSV>().OnItemSelectEvent += Sv_OnItemSelectEvent;

            Transform qqBtn = panel.transform.Find("Right/QQ");
            if (qqBtn != null)
            {
                // The QQ button is shown and wired only when the platform setting allows joining a
                // group; otherwise it is hidden and gets no click handler.
                if (HotPlatSettingDefined. HotfixIsJoinGroup())
                {
                    qqBtn.gameObject.SetActive(true);
                    UIEventListener.Get(qqBtn.gameObject).onClick += OnJoinQQGroup;
                }
                else
                {
                    qqBtn.gameObject.SetActive(false);
                }
            }

            Transform feedbackBtn = panel.transform.Find("Right/FeedbackBtn");
            if(feedbackBtn != null)
            {
                UIEventListener.Get(feedbackBtn.gameObject).onClick += OnClickFeedBack;
            }

            MailManager.OnUnReadCountChanged += MailManager_OnUnReadCountChanged;
        }

        /// <summary>
        /// Refreshes the count labels only when the changed counts belong to the tab on screen;
        /// counts for other types, and calls made while no panel is open, are ignored.
        /// </summary>
        static void MailManager_OnUnReadCountChanged(byte type, int count, int attachmentCount)
        {
            if (_panel != null && (byte)_panel.CallPrivateMethod("GetCurrentType") == type)
            {
                UpdateMailCount(_panel);
            }
        }

        /// <summary>
        /// Handles a new-mail push whose type is arg1. When it matches the open tab and that type's
        /// first page has already been requested, the list refresh is delayed 2 seconds through
        /// OnPushNewTime. If the first page has not been requested, nothing is scheduled, because
        /// selecting the tab requests it through SelectTabItem.
        /// </summary>
        [ReplaceFunction]
        static void OnNewNofity(MailPanel panel, byte arg1, int arg2, bool arg3)
        {
            TabBar _tabBar = panel.GetPrivateField("_tabBar", panel.GetType()) as TabBar;
            if(arg1 == GetCurrentType(panel))
            {
                //由于同步后会延迟更新未领取附件数与未读数所以回调后不会立即执行
                switch (arg1)
                {
                    case (byte)MailType.System:

                        if(MailManager.isRequestedFirstSystem)
                        {
                            Tick.RemoveTimeoutInvoke(OnPushNewTime);
                            // The pending timer is removed before a new one is added, so a burst
                            // of pushes within 2 seconds gives a single refresh 2 seconds after
                            // the last push. The type is remembered so OnPushNewTime can skip the
                            // refresh if the tab changed meanwhile.
                            pushNewType = arg1;
                            Tick.AddTimeoutInvoke(OnPushNewTime, 2f);
                        }


                        break;
                    case (byte)MailType.Private:

                        if (MailManager.isRequestedFirstUser)
                        {
                            Tick.RemoveTimeoutInvoke(OnPushNewTime);
                            pushNewType = arg1;
                            Tick.AddTimeoutInvoke(OnPushNewTime, 2f);
                        }

                        break;
                    case MAIL_TYPE_GM:

                        if (HotMailManager.isRequestedFirstGm)
                        {
                            Tick.RemoveTimeoutInvoke(OnPushNewTime);
                            pushNewType = arg1;
                            Tick.AddTimeoutInvoke(OnPushNewTime, 2f);
                        }

                        break;
                    case MAIL_TYPE_GUILD:

                        if (HotMailManager.isRequestedFirstGuildMail)
                        {
                            Tick.RemoveTimeoutInvoke(OnPushNewTime);
                            pushNewType = arg1;
                            Tick.AddTimeoutInvoke(OnPushNewTime, 2f);
                        }

                        break;
                    default:
                        break;
                }               


            }

            // Tab visibility is reapplied on every push, whether or not a refresh was scheduled.
            CheckTab(panel);
        }

        /// <summary>
        /// Timer callback with no arguments, so it works from the static _panel and pushNewType.
        /// Re-running OnTabSelect for the selected index reloads that tab. For example, a guild
        /// push (3) followed by a switch to the system tab before the timer fires does nothing
        /// here.
        /// </summary>
        static void OnPushNewTime()
        {
            if(_panel != null && pushNewType == GetCurrentType(_panel))
            {
                //具体刷新= =
                TabBar _tabBar = _panel.GetPrivateField("_tabBar") as TabBar;
                OnTabSelect(_panel, _tabBar.SelectIndex);
            }
        }

        /// <summary>
        /// Resets the panel for a new opening. It hides the mail detail view, marks the start
        /// animation as pending for AddMailList and selects the tab from the optional argument. It
        /// then refreshes the expiry tip, the counts and tab visibility.
        /// </summary>
        [ReplaceFunction]
        public static void Init(MailPanel panel, object obj = null, bool isResume = false)
        {
            (panel.GetPrivateField("_mailInfoPanel") as MailInfoPanel).gameObject.SetActive(false);
            TabBar _tabBar = panel.GetPrivateField("_tabBar") as TabBar;
            UILabel _tipLabel = panel.GetPrivateField("_tipLabel") as UILabel;
            //初始化本地数据
            //默认总是选择标签1
            panel.SetPrivateField("isWaitStartAni", true);
            byte tabType = 0;
            if (obj != null)
            {
                // obj must be an object array whose first element is a boxed byte; unboxing a
                // boxed int to byte throws InvalidCastException.
                tabType = (byte)((obj as object[])[0]);
            }
            // With no argument, tabType stays 0 and goes through GetIndexByMailType, which sends
            // any value that is not one of the four types to tab 0.
            _tabBar.SelectIndex = GetIndexByMailType(tabType);
            // The tip text is localized through LangDefined and filled in with the configured
            // system mail expiry time.
            _tipLabel.text = string.Format(LangDefined.GetText("每封邮件保存期{0}天"), ProjectDefined.GetInstance().systemMailExpireTime);
            panel.CallPrivateMethod("UpdateMailCount");
            CheckTab(panel);
        }

        static void OnJoinQQGroup(GameObject go)
        {
            JoinQQGroup.Join();
        }

        static void OnClickFeedBack(GameObject go)
        {
            UIManager.ShowModule("FeedbackPanel");
        }

        [ReplaceFunction]
        public static void Awake(MailPanel panel)
        {
            //先把位置信息保存好，原函数会清除它们
            UIGrid grid = panel.transform.Find("MailSystemView/Grid").GetComponent<UIGrid>();
            float height = grid.cellHeight;
            float width = grid.cellWidth;
            grid = panel.transform.Find("MailPlayerView/Grid").GetComponent<UIGrid>();
            float playerHeight = grid.cellHeight;
            float playerWidth = grid.cellWidth;

            __Hotfix_Awake.Invoke(panel);

            GameObject _mailItem = panel.GetPrivateField("_mailItem") as GameObject;
            MailItemSV _mailSystemSv = panel.GetPrivateField("_mailSystemSv") as MailItemSV;
            _mailSystemSv.cellHeight = height;
            _mailSystemSv.cellWidth = width;
            MailItemSV _mailPlayerSv = panel.GetPrivateField("_mailPlayerSv") as MailItemSV;
            _mailPlayerSv.cellHeight = playerHeight;
            _mailPlayerSv.cellWidth = playerWidth;
            // The GM and guild views get a MailItemSV added at run time. Both are laid out
            // downward from the same item prefab as the other lists and sized from their own Grid
            // child's cell width and height.
            var _mailGmMailItemSv = panel.transform.Find("MailGmView").AddComponent<MailItemSV>();

            grid = _mailGmMailItemSv.transform.Find("Grid").GetComponent<UIGrid>();
            _mailGmMailItemSv.ConfigScrollView(_mailItem, ArrangeDirection.Down, grid.cellWidth, grid.cellHeight);
            _mailGmMailItemSv.isImmediately = true;
            _mailGmMailItemSv.immediatelyNum = 5;

            var _mailGuildMailItemSv = panel.transform.Find("MailGuildView").AddComponent<MailItemSV>();

            grid = _mailGuildMailItemSv.transform.Find("Grid").GetComponent<UIGrid>();
            _mailGuildMailItemSv.ConfigScrollView(_mailItem, ArrangeDirection.Down, grid.cellWidth, grid.cellHeight);
            _mailGuildMailItemSv.isImmediately = true;
            _mailGuildMailItemSv.immediatelyNum = 5;

            // Applies tab visibility once both added views exist.
            CheckTab(panel);
        }

        /// <summary>
        /// Attaches a red-dot notification to each of the four tab targets, each with its own
        /// notify id. Tab positions come from GetIndexByMailType, so changing the tab order there
        /// moves the dots with it.
        /// </summary>
        [ReplaceFunction]
        static void InitNotify(MailPanel panel)
        {
            TabBar _tabBar = panel.GetPrivateField("_tabBar") as TabBar;
            panel.CallPrivateMethod("ShowRedNotify", _tabBar.GetTabTarget(GetIndexByMailType(MailType.System)), 7, "NotifyRoundTip", 0, 0);
            panel.CallPrivateMethod("ShowRedNotify", _tabBar.GetTabTarget(GetIndexByMailType(MailType.Private)), 8, "NotifyRoundTip", 0, 0);
            panel.CallPrivateMethod("ShowRedNotify", _tabBar.GetTabTarget(GetIndexByMailType(MAIL_TYPE_GM)), 10019, "NotifyRoundTip", 0, 0);
            panel.CallPrivateMethod("ShowRedNotify", _tabBar.GetTabTarget(GetIndexByMailType(MAIL_TYPE_GUILD)), 10020, "NotifyRoundTip", 0, 0);
        }

        /// <summary>
        /// Keeps the GM tab shown and the guild tab hidden. It then repositions the tab bar's grid,
        /// if it has one, so the remaining tabs close up.
        /// </summary>
        static void CheckTab(MailPanel panel)
        {
            TabBar _tabBar = panel.GetPrivateField("_tabBar") as TabBar;
            _tabBar.items[GetIndexByMailType(MAIL_TYPE_GM)].target.SetActive(true);
            _tabBar.items[GetIndexByMailType(MAIL_TYPE_GUILD)].target.SetActive(false);

            UIGrid grid = _tabBar.GetComponent<UIGrid>();
            if (grid != null) { grid.Reposition(); }
        }

        /// <summary>
        /// Private and GM tabs show only the count from MailManager.GetReadCount and hide the
        /// attachment number under "Bottom/Num1". System and guild tabs show that count and also
        /// the attachment count from HotMailManager. The get-all button is updated last, from the
        /// same tab type.
        /// </summary>
        [ReplaceFunction]
        public static void UpdateMailCount(MailPanel panel)
        {
            var _mailUnReadLabel = panel.GetPrivateField("_mailUnReadLabel") as UILabel;

            var numberTrans = panel.transform.Find("Bottom/Num1");
            var _mailAttachmentCountLabel = numberTrans.GetComponent<UILabel>();

            byte curIndex = (byte)panel.CallPrivateMethod("GetCurrentType");
            if (curIndex == (byte)MailType.Private || curIndex == MAIL_TYPE_GM)
            {
                _mailUnReadLabel.text = MailManager.GetReadCount(curIndex).count.ToString();
                numberTrans.gameObject.SetActive(false);
            }
            else
            {
                int count = MailManager.GetReadCount(curIndex).count;
                _mailUnReadLabel.text = count.ToString();
                numberTrans.gameObject.SetActive(true);
                _mailAttachmentCountLabel.text = HotMailManager.GetAttachmentCount(curIndex).ToString();
            }

            UpdateGetAllBtn(panel);
        }

        /// <summary>
        /// Maps the tab bar's selected index to a mail type; for example, index 1 gives guild mail
        /// (3).
        /// </summary>
        [ReplaceFunction]
        static byte GetCurrentType(MailPanel panel)
        {
            TabBar _tabBar = panel.GetPrivateField("_tabBar") as TabBar;
            return GetMailTypeByIndex(_tabBar.SelectIndex);

        }

        /// <summary>
        /// For GM and guild mail, looks for the id in that view's data list; a null or empty list
        /// counts as not contained. Other types use MailPanel's own check.
        /// </summary>
        [ReplaceFunction]
        public static bool isContainMailId(MailPanel panel, MailInfo mailInfo)
        {
            MailItemSV _mailGmMailItemSv = panel.transform.Find("MailGmView").GetComponent<MailItemSV>();

            if (mailInfo.type == MAIL_TYPE_GM)
            {
                if (_mailGmMailItemSv.datasList == null || _mailGmMailItemSv.datasList.Count == 0) { return false; }
                return _mailGmMailItemSv.datasList.FindIndex(x => x.DataId() == mailInfo.id) >= 0;
            }
            else if (mailInfo.type == MAIL_TYPE_GUILD)
            {
                _mailGmMailItemSv = panel.transform.Find("MailGuildView").GetComponent<MailItemSV>();

                if (_mailGmMailItemSv.datasList == null || _mailGmMailItemSv.datasList.Count == 0) { return false; }
                return _mailGmMailItemSv.datasList.FindIndex(x => x.DataId() == mailInfo.id) >= 0;
            }

            return (bool)__Hotfix_isContainMailId.Invoke(panel, mailInfo);
        }

        /// <summary>
        /// For GM and guild mail, removes the matching entry from its view. It then shows the info
        /// view if mail remains here or the server has more pages, and the start view otherwise.
        /// </summary>
        [ReplaceFunction]
        public static void OnMailRemoved(MailPanel panel, MailInfo info)
        {
            if (info.type == MAIL_TYPE_GM || info.type == MAIL_TYPE_GUILD)
            {
                string goName = info.type == MAIL_TYPE_GM ? "MailGmView" : "MailGuildView";
                MailItemSV _mailGmMailItemSv = panel.transform.Find(goName).GetComponent<MailItemSV>();

                if (_mailGmMailItemSv.datasList != null && _mailGmMailItemSv.datasList.Count > 0)
                {
                    var item = _mailGmMailItemSv.datasList.Find(x => x.DataId() == info.id);
                    if(info != null){ _mailGmMailItemSv.RemoveInfo(item);}
                   
                }

                if (MailManager.canLoadNextPage || _mailGmMailItemSv.datasList.Count > 0)
                {
                    panel.CallPrivateMethod("ChangeToInfoView", info.type);
                }else
                {
                    panel.CallPrivateMethod("ChangeToStartView", info.type);
                }

                // Requests the next page when no load is running, the server has more pages and 5
                // or fewer entries remain, so the list refills before it runs empty. For example,
                // removing a mail from a list of 6 leaves 5 and starts a load.
                if ((!(bool)panel.GetPrivateField("isLoadingNext")) && MailManager.canLoadNextPage)
                {
                    if (_mailGmMailItemSv.datasList == null || _mailGmMailItemSv.datasList.Count <= 5)
                    {
                    panel.CallPrivateMethod("StartLoadingNext", info.type);
                }
                }

                // Counts refresh after the removal through the panel's UpdateMailCount.
                panel.CallPrivateMethod("UpdateMailCount");
            }
            else
            {
                __Hotfix_OnMailRemoved.Invoke(panel, info);
            }            
        }

        /// <summary>
        /// Switching tabs cancels any pending push refresh and restores whether this type has more
        /// pages to load. It then passes on to SelectTabItem whether this type's first page was
        /// already requested.
        /// </summary>
        [ReplaceFunction]
        static void OnTabSelect(MailPanel panel, int index)
        {
            Tick.RemoveTimeoutInvoke(OnPushNewTime);

            byte type = GetMailTypeByIndex(index);
            int isRequest;

            // The dictionary stores 1 for more pages and any other value for none. A type with no
            // entry leaves canLoadNextPage as the previous tab left it.
            if (HotMailManager.canLoadNextPageDic.TryGetValue(type, out isRequest))
            {
                MailManager.canLoadNextPage = isRequest == 1 ? true : false;
            }

            // Stays false for an unknown type, so SelectTabItem requests a fresh first page.
            bool isFirstRequest = false;
            switch(type)
            {
                case MailType.System:
                    
                    isFirstRequest = MailManager.isRequestedFirstSystem;
                    break;
                case MailType.Private:

                    isFirstRequest = MailManager.isRequestedFirstUser;
                    break;
                case MAIL_TYPE_GM:

                    isFirstRequest = HotMailManager.isRequestedFirstGm;
                    break;

                case MAIL_TYPE_GUILD:

                    isFirstRequest = HotMailManager.isRequestedFirstGuildMail;
                    break;
                default:
                    break;

            }

            SelectTabItem(panel, isFirstRequest, type);
        }


        /// <summary>
        /// Sorts the GM or guild list in place with MailPanel's private OnMailSort, bound to this
        /// panel through reflection; a null list is left alone. Other types use MailPanel's own
        /// sort.
        /// </summary>
        [ReplaceFunction]
        public static void SortList(MailPanel panel)
        {
            byte curType = (byte)panel.CallPrivateMethod("GetCurrentType");

            if (curType == MAIL_TYPE_GM)
            {
                MailItemSV mailGmMailItemSv = panel.transform.Find("MailGmView").GetComponent<MailItemSV>();
                if (mailGmMailItemSv.datasList != null)
                {
                    Comparison<MailItemInfo> comparison = ClassPrivateTool.GetDelegate(typeof(Comparison<MailItemInfo>), "OnMailSort", panel.GetType(), panel) as Comparison<MailItemInfo>;
                    mailGmMailItemSv.datasList.Sort(comparison);
                }
            }
            else if (curType == MAIL_TYPE_GUILD)
            {
                MailItemSV mailGuildMailItemSv = panel.transform.Find("MailGuildView").GetComponent<MailItemSV>();
                if (mailGuildMailItemSv.datasList != null)
                {
                    Comparison<MailItemInfo> comparison = ClassPrivateTool.GetDelegate(typeof(Comparison<MailItemInfo>), "OnMailSort", panel.GetType(), panel) as Comparison<MailItemInfo>;
                    mailGuildMailItemSv.datasList.Sort(comparison);
                }
            }
            else
            {
                __Hotfix_SortList.Invoke(panel);
            }
        }

        /// <summary>
        /// Selects the first entry of the current tab's list and returns whether there was one.
        /// Outside GM and guild, the system list is used for the system type and the player list
        /// for every other type.
        /// </summary>
        [ReplaceFunction]
        public static bool SelectFristItem(MailPanel panel)
        {
            byte curType = (byte)panel.CallPrivateMethod("GetCurrentType");

            if (curType == MAIL_TYPE_GM)
            {
                MailItemSV mailGmMailItemSv = panel.transform.Find("MailGmView").GetComponent<MailItemSV>();
                if (mailGmMailItemSv.datasList != null && mailGmMailItemSv.datasList.Count > 0)
                {
                    mailGmMailItemSv.SelectIndex(0);
                    return true;
                }

                return false;
            }
            else if (curType == MAIL_TYPE_GUILD)
            {

                MailItemSV mailGuildMailItemSv = panel.transform.Find("MailGuildView").GetComponent<MailItemSV>();
                if (mailGuildMailItemSv.datasList != null && mailGuildMailItemSv.datasList.Count > 0)
                {
                    mailGuildMailItemSv.SelectIndex(0);
                    return true;
                }

                return false;
            }
            else
            {
                MailItemSV _mailSystemSv = panel.GetPrivateField("_mailSystemSv") as MailItemSV;
                MailItemSV _mailPlayerSv = panel.GetPrivateField("_mailPlayerSv") as MailItemSV;
                MailItemSV curMailItemSv = curType == (byte)MailType.System ? _mailSystemSv : _mailPlayerSv;
                if (curMailItemSv.datasList != null && curMailItemSv.datasList.Count > 0)
                {
                    curMailItemSv.SelectIndex(0);
                    return true;
                }

                return false;
            }        
        }

        /// <summary>
        /// Adds a page of mail to the GM or guild view; other types go to MailPanel's own method.
        /// </summary>
        [ReplaceFunction]
        public static void AddMailList(MailPanel panel, List<MailInfo> list, byte type)
        {
            if (type == MAIL_TYPE_GM || type == MAIL_TYPE_GUILD)
            {
                string goName = type == MAIL_TYPE_GM ? "MailGmView" : "MailGuildView";
                MailItemSV mailItemSV = panel.transform.Find(goName).GetComponent<MailItemSV>();
                List<MailItemInfo> mailItemInfoList = new List<MailItemInfo>();
                for (int i = 0; i < list.Count; i++)
                {
                    MailInfo info = list[i];
                    // Mails of another type, or already in the view, are skipped. The check looks
                    // at the view's list before this batch is appended, so two mails with the same
                    // id in one incoming list are both added.
                    if (info.type == type && !(bool)panel.CallPrivateMethod("isContainMailId",  new object[] { info }))
                    {
                        mailItemInfoList.Add(new MailItemInfo(info));
                    }
                }

                mailItemSV.gameObject.SetActive(true);

                if (mailItemSV.datasList == null) { mailItemSV.datasList = new List<MailItemInfo>(); }
                mailItemSV.datasList.AddRange(mailItemInfoList);
                // Sorting goes through the panel's SortList, which reads the current tab type, so
                // a batch for a type other than the open tab is appended unsorted.
                panel.CallPrivateMethod("SortList");


                // The first batch after Init clears isWaitStartAni and initializes the view with 0
                // and true; later batches use -1 and false.
                if ((bool)panel.GetPrivateField("isWaitStartAni"))
                {
                    panel.SetPrivateField("isWaitStartAni", false);
                    mailItemSV.Init(mailItemSV.datasList, 0, true);
                }
                else
                {
                    mailItemSV.Init(mailItemSV.datasList, -1, false);
                }
            }
            else
            {
                __Hotfix_AddMailList.Invoke(panel, list, type);
            }
        }

        /// <summary>
        /// Loads further GM or guild pages while the user drags the list. Nothing happens while a
        /// load is running, when the server has no more pages or when the list is not being
        /// dragged.
        /// </summary>
        [ReplaceFunction]
        public static void UpdatePerTime(MailPanel panel)
        {
            byte curType = (byte)panel.CallPrivateMethod("GetCurrentType");
            if (curType == MAIL_TYPE_GM || curType == MAIL_TYPE_GUILD)
            {
                string goName = curType == MAIL_TYPE_GM ? "MailGmView" : "MailGuildView";
                MailItemSV _mailGmMailItemSv = panel.transform.Find(goName).GetComponent<MailItemSV>();
                bool isLoadingNext = (bool)panel.GetPrivateField("isLoadingNext");
                if (isLoadingNext || !MailManager.canLoadNextPage) { return; }
                //判断滚动条是否在滚动
                if (!_mailGmMailItemSv.scrollView.isDragging)
                {
                    return;
                }

                // With one entry or none there is nothing to scroll, so the next page is requested
                // straight away.
                if (_mailGmMailItemSv.datasList == null || _mailGmMailItemSv.datasList.Count <= 1)
                {
                    panel.CallPrivateMethod("StartLoadingNext", curType);
                    return;
                }

                // Otherwise, the next page is requested only once GetItem returns an item for the
                // last entry of the list.
                MailItemInfo minInfo = _mailGmMailItemSv.datasList[_mailGmMailItemSv.datasList.Count - 1];
                if (_mailGmMailItemSv.GetItem(minInfo) != null)
                {
                    panel.CallPrivateMethod("StartLoadingNext", curType);
                    return;
                }
            }
            else
            {
                __Hotfix_UpdatePerTime.Invoke(panel);
            }     
        }

        /// <summary>
        /// Shows the list view, button group and delete button that belong to the given type and
        /// hides the rest, then sets the title and the get-all button. The QQ button appears only
        /// when joining groups is allowed and the type is neither private nor GM. The feedback
        /// button appears only for GM.
        /// </summary>
        [ReplaceFunction]
        public static void UpdateLeftView(MailPanel panel, byte type)
        {
            MailItemSV _mailSystemSv = panel.GetPrivateField("_mailSystemSv") as MailItemSV;
            MailItemSV _mailPlayerSv = panel.GetPrivateField("_mailPlayerSv") as MailItemSV;
            Transform _systemBunGroup = panel.GetPrivateField("_systemBunGroup") as Transform;
            GameObject _deletePlayerAllBtn = panel.GetPrivateField("_deletePlayerAllBtn") as GameObject;
            UILabel _titleLabel = panel.GetPrivateField("_titleLabel") as UILabel;
            var mailGmMainItemView = panel.transform.Find("MailGmView").GetComponent<MailItemSV>();
            var mailGuildMainItemView = panel.transform.Find("MailGuildView").GetComponent<MailItemSV>();
            GameObject _deleteAllButton = panel.GetPrivateField("_deleteAllButton") as GameObject;

            var qqBtn = panel.transform.Find("Right/QQ");

            if (qqBtn != null)
            {
                if (HotPlatSettingDefined.HotfixIsJoinGroup())
                {
                    qqBtn.gameObject.SetActive(type != (byte)MailType.Private && !(type == MAIL_TYPE_GM));
                }
                else
                {
                    qqBtn.gameObject.SetActive(false);
                }
            }

            var feedbackBtn = panel.transform.Find("Right/FeedbackBtn");

            if (feedbackBtn != null)
            {
                feedbackBtn.gameObject.SetActive(type == MAIL_TYPE_GM);
            }

            if (type == (byte)MailType.System)
            {
                _mailSystemSv.gameObject.SetActive(true);
                _mailPlayerSv.gameObject.SetActive(false);
                _systemBunGroup.gameObject.SetActive(true);
                _deletePlayerAllBtn.gameObject.SetActive(false);
                mailGmMainItemView.gameObject.SetActive(false);
                mailGuildMainItemView.gameObject.SetActive(false);
                _deleteAllButton.SetActive(true);
            }
            else if (type == (byte)MailType.Private)
            {
                _mailSystemSv.gameObject.SetActive(false);
                _mailPlayerSv.gameObject.SetActive(true);
                _systemBunGroup.gameObject.SetActive(false);
                _deletePlayerAllBtn.gameObject.SetActive(true);
                mailGmMainItemView.gameObject.SetActive(false);
                mailGuildMainItemView.gameObject.SetActive(false);
                _deleteAllButton.SetActive(true);
            }
            else if (type == MAIL_TYPE_GUILD)
            {
                    // Guild mail shows the system button group, as the system tab does. GM mail,
                    // in the final branch, hides that group and shows the player delete-all button
                    // instead.
                    _mailSystemSv.gameObject.SetActive(false);
                    _mailPlayerSv.gameObject.SetActive(false);
                    _systemBunGroup.gameObject.SetActive(true);
                    _deletePlayerAllBtn.gameObject.SetActive(false);
                    mailGmMainItemView.gameObject.SetActive(false);
                    mailGuildMainItemView.gameObject.SetActive(true);
                    _deleteAllButton.SetActive(true);
            }
            else
            {
                _mailSystemSv.gameObject.SetActive(false);
                _mailPlayerSv.gameObject.SetActive(false);
                _systemBunGroup.gameObject.SetActive(false);
                _deletePlayerAllBtn.gameObject.SetActive(true);
                mailGmMainItemView.gameObject.SetActive(true);
                mailGuildMainItemView.gameObject.SetActive(false);
                _deleteAllButton.SetActive(true);
            }

            // The title follows the type through MailType.GetName, so it also changes when the tab
            // changes.
            _titleLabel.text = MailType.GetName(type);

            UpdateGetAllBtn(panel);
        }

        /// <summary>
        /// Taking attachments changes counts and order, so counts are refreshed and the list is
        /// re-sorted. Only the system list is re-initialized here, and the first entry is then
        /// selected again.
        /// </summary>
        [ReplaceFunction]
        static void MailManager_OnMailAttachmentGet(MailPanel panel, MailInfo obj)
        {
            panel.CallPrivateMethod("UpdateMailCount");
            panel.CallPrivateMethod("SortList");
            if ((byte)panel.CallPrivateMethod("GetCurrentType") == (byte)MailType.System)
            {
                MailItemSV _mailSystemSv = panel.GetPrivateField("_mailSystemSv") as MailItemSV;
                _mailSystemSv.Init(_mailSystemSv.datasList, -1, false);
            }
            panel.CallPrivateMethod("SelectFristItem");
        }

        /// <summary>
        /// For GM or guild, re-sorts and re-initializes that view only when it is active in the
        /// hierarchy and has data, but refreshes the counts in every case. Other types use
        /// MailPanel's own handler.
        /// </summary>
        [ReplaceFunction]
        public static void MailManager_OnRemoveAllReadAndGetedMail(MailPanel panel, byte type)
        {
            if(type == MAIL_TYPE_GM)
            {
                MailItemSV _mailGmMailItemSv = panel.transform.Find("MailGmView").GetComponent<MailItemSV>();
                if (_mailGmMailItemSv.gameObject.activeInHierarchy && _mailGmMailItemSv.datasList != null)
                {
                    Comparison<MailItemInfo> comparison = ClassPrivateTool.GetDelegate(typeof(Comparison<MailItemInfo>), "OnMailSort", panel.GetType(), panel) as Comparison<MailItemInfo>;
                    _mailGmMailItemSv.datasList.Sort(comparison);
                    _mailGmMailItemSv.Init(_mailGmMailItemSv.datasList, -1, false);
                }
                panel.CallPrivateMethod("UpdateMailCount");
            }else if(type == MAIL_TYPE_GUILD)
            {
                MailItemSV _mailGmMailItemSv = panel.transform.Find("MailGuildView").GetComponent<MailItemSV>();
                if (_mailGmMailItemSv.gameObject.activeInHierarchy && _mailGmMailItemSv.datasList != null)
                {
                    Comparison<MailItemInfo> comparison = ClassPrivateTool.GetDelegate(typeof(Comparison<MailItemInfo>), "OnMailSort", panel.GetType(), panel) as Comparison<MailItemInfo>;
                    _mailGmMailItemSv.datasList.Sort(comparison);
                    _mailGmMailItemSv.Init(_mailGmMailItemSv.datasList, -1, false);
                }

                panel.CallPrivateMethod("UpdateMailCount");
            }else
            {
                __Hotfix_MailManager_OnRemoveAllReadAndGetedMail.Invoke(panel, type);
            }
        }

        /// <summary>
        /// Acts only when the current type has unclaimed attachments. It then asks MailManager for
        /// all of them, passing a null mail and the current type.
        /// </summary>
        [ReplaceFunction]
        static void OnGetAllButtonClick(MailPanel panel, GameObject go)
        {
            
            if (HotMailManager.GetAttachmentCount(GetCurrentType(panel)) > 0)
            {
                panel.CallPrivateMethod("SelectFristItem");
                panel.CallPrivateMethod("SelectFristItem");

                MailManager.GetMailAttachment(null, GetCurrentType(panel));
            }
        }

        /// <summary>
        /// Adds a single new GM or guild mail unless its id is already in the view. If the view is
        /// not active, the panel first switches to the info view for that type. The mail goes to
        /// the front, then the list is sorted and re-initialized.
        /// </summary>
        [ReplaceFunction]
        static void AddMailInfo(MailPanel panel, MailInfo info)
        {
            if (info.type == MAIL_TYPE_GM || info.type == MAIL_TYPE_GUILD)
            {
                if (!(bool)panel.CallPrivateMethod("isContainMailId", new object[] { info }))
                {
                    MailItemInfo mailItemInfo = new MailItemInfo(info);
                    string goName = info.type == MAIL_TYPE_GM ? "MailGmView" : "MailGuildView";
                    MailItemSV _mailGmMailItemSv = panel.transform.Find(goName).GetComponent<MailItemSV>();
                    if (!_mailGmMailItemSv.gameObject.activeInHierarchy)
                    {
                         panel.CallPrivateMethod("ChangeToInfoView", info.type);
                    }
                    if (_mailGmMailItemSv.datasList == null) { _mailGmMailItemSv.datasList = new List<MailItemInfo>(); }
                    _mailGmMailItemSv.datasList.Insert(0, mailItemInfo);
                    panel.CallPrivateMethod("SortList");
                    _mailGmMailItemSv.Init(_mailGmMailItemSv.datasList, -1, false);
                }
            }
            else
            {
                __Hotfix_AddMailInfo.Invoke(panel, info);
            }
        }

        /// <summary>
        /// Static handler with no panel reference, so it finds the MailPanel through UIManager. It
        /// forwards the click to the panel's private OnMailItemClick only while that module is
        /// showing.
        /// </summary>
        static void Sv_OnItemSelectEvent(GameObject go, bool flag)
        {
            UIModuleProxy module = UIManager.GetModule("MailPanel");
            if (module != null && module.isView && module.gameObject != null)
            {
                MailPanel mailPanel = module.gameObject.GetComponent<MailPanel>();
                if (mailPanel != null)
                {
                    mailPanel.CallPrivateMethod("OnMailItemClick", new object[] { go, flag });
                }
            }
        } 

        /// <summary>
        /// Tab order is system, guild, private, GM, and any other index falls back to system mail.
        /// GetIndexByMailType is its inverse, so both must change together: index 3 gives GM (2),
        /// and GM maps back to 3.
        /// </summary>
        static byte GetMailTypeByIndex(int index)
        {
            switch(index)
            {
                case 0:
                    return MailType.System;
                case 1:
                    return MAIL_TYPE_GUILD;

                case 2:
                    return MailType.Private;
                case 3:
                    return MAIL_TYPE_GM;

                default:
                    return MailType.System;
            }
        }

        /// <summary>
        /// Unknown types map to tab 0, the system tab.
        /// </summary>
        static byte GetIndexByMailType(byte type)
        {
            switch (type)
            {
                case MailType.System:
                    return 0;
                case MAIL_TYPE_GUILD:
                    return 1;

                case MailType.Private:
                    return 2;
                case MAIL_TYPE_GM:
                    return 3;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// flag tells whether this type's first page was already requested; the left view is
        /// switched to the type before any request.
        /// </summary>
        static void SelectTabItem(MailPanel panel, bool flag, byte type)
        {
            MailManager.NewMailCount newCount = MailManager.GetNewCountByType(type);
            panel.CallPrivateMethod("UpdateLeftView", type);
            if (flag)
            {
                // Already requested: the cached mail list is replayed into the panel, then only
                // new mail is fetched. For example, 3 new mails request 3 starting from id 0.
                List<MailInfo> mails = MailManager.getList();
                panel.CallPrivateMethod("OnMailListFromServer", mails, true, type);

                if (newCount.count > 0)
                {
                    MailManager.RequestMailList(0, newCount.count, false, type);
                }
                else
                {
                    // With no new mail, the next 10 after the last mail id are requested only when
                    // all of these hold: 5 or fewer mails are cached, the server has more pages,
                    // and the type has unread mail or unclaimed attachments.
                    if (mails.Count <= 5 && MailManager.canLoadNextPage && (MailManager.GetReadCount(type).count > 0 || HotMailManager.GetAttachmentCount(type) > 0))
                    {
                        MailManager.RequestMailList(MailManager.GetLastMailId(type), 10, false, type);
                    }
                }
            }
            else
            {
                // Not yet requested: the first 20 are requested, passing true as the third
                // argument instead of false.
                MailManager.RequestMailList(0, 20, true, type);

            }
        }

        /// <summary>
        /// Only the system and guild tabs drive the get-all button, which shows when the type has
        /// unclaimed attachments. On the private and GM tabs it is left in whatever state it
        /// already had.
        /// </summary>
        static void UpdateGetAllBtn(MailPanel panel)
        {
            GameObject _getAllButton = panel.GetPrivateField("_getAllButton") as GameObject;
            byte curIndex = GetCurrentType(panel);
            if (curIndex == MailType.System || curIndex == MAIL_TYPE_GUILD)
            {
                int count = HotMailManager.GetAttachmentCount(curIndex);
                _getAllButton.SetActive(count > 0);
            }
        }

        /// <summary>
        /// Completes a page load for the current tab. Mails of that type not already shown are
        /// appended to that tab's view, and isLoadingNext is cleared so further pages can be
        /// requested.
        /// </summary>
        [ReplaceFunction]
        static void StopLoadingNext(MailPanel panel, List<MailInfo> list)
        {
            byte curType = GetCurrentType(panel);
            MailItemSV curMailItemSv = null;

            if (curType == MAIL_TYPE_GM || curType == MAIL_TYPE_GUILD)
            {
                string goName = curType == MAIL_TYPE_GM ? "MailGmView" : "MailGuildView";
                curMailItemSv = panel.transform.Find(goName).GetComponent<MailItemSV>();
            }
            else
            {
                MailItemSV _mailSystemSv = panel.GetPrivateField("_mailSystemSv") as MailItemSV;
                MailItemSV _mailPlayerSv = panel.GetPrivateField("_mailPlayerSv") as MailItemSV;
                curMailItemSv = curType == (byte)MailType.System ? _mailSystemSv : _mailPlayerSv;
            }

            List<MailItemInfo> mailItemInfoList = new List<MailItemInfo>();
            for (int i = 0; i < list.Count; i++)
            {
                MailInfo info = list[i];
                if (info.type == curType && !(bool)panel.CallPrivateMethod("isContainMailId", new object[] { info }))
                {
                    mailItemInfoList.Add(new MailItemInfo(info));
                }
            }

            // Only the new batch is sorted, with HotfixOnMailSort, before it goes after the
            // existing entries, so earlier entries keep their places.
            mailItemInfoList.Sort(HotfixOnMailSort);

            curMailItemSv.gameObject.SetActive(true);
            if (curMailItemSv.datasList == null) { curMailItemSv.datasList = new List<MailItemInfo>(); }
            curMailItemSv.datasList.AddRange(mailItemInfoList);

            GameObject _loadingPanel = panel.GetPrivateField("_loadingPanel") as GameObject;
            // The loading panel shows the localized finished text and fades out by playing its
            // alpha tween in reverse.
            _loadingPanel.GetComponentInChildren<UILabel>().text = LangDefined.GetText("加载完毕！");
            _loadingPanel.GetComponent<TweenAlpha>().PlayReverse();
            panel.SetPrivateField("isLoadingNext", false);
        }

        /// <summary>
        /// Puts null entries last, then mails whose isGot converts to 0 before those converting to
        /// 1, then higher ids first; for a bool, Convert.ToInt16 gives 1 for true. For example,
        /// unclaimed id 10 against claimed id 50 returns -1, so id 10 comes first. Two unclaimed
        /// mails with ids 10 and 50 return 1, which puts 50 first.
        /// </summary>
        static int HotfixOnMailSort(MailItemInfo itemX, MailItemInfo itemY)
        {
            if (itemX == null) { return 1; }
            if (itemY == null) { return -1; }

            uint mailIdX = itemX.mailInfo.id;
            uint mailIdY = itemY.mailInfo.id;

            if (Convert.ToInt16(itemX.mailInfo.isGot) > Convert.ToInt16(itemY.mailInfo.isGot))
            {
                return 1;
            }
            else if (Convert.ToInt16(itemX.mailInfo.isGot) < Convert.ToInt16(itemY.mailInfo.isGot))
            {
                return -1;
            }

            if (mailIdX > mailIdY)
            {
                return -1;
            }
            else if (mailIdX < mailIdY)
            {
                return 1;
            }

            return 0;
        }



    }
}
