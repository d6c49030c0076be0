/*
 * Replaces methods of GuildSetGroup, the guild settings panel, with static versions marked
 * ReplaceFunction; several of them also invoke the wxb.Hotfix field named after the same method,
 * before or after their own work. In select-only chat mode, Awake hides the typed description and
 * notice inputs and shows label versions, each driven by a ChatChooseContainer held in a static
 * field; ResetUI and OnGuildNoticeChanged write the guild's text into those labels. OnEnable
 * stores the panel in _source and subscribes the pre-quit buttons and
 * HotfixGuildManager.OnPreQuitBack, and OnDisable undoes both, so the two calls must stay paired.
 * RefreshPreQuit picks which quit controls show from the guild war and pre-quit state.
 */
using System;
using UnityEngine;
using Dalnoro.App.Chat;
using Dalnoro.App.Guild;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using wxb;
using Dalnoro.App;
using Dalnoro.Utils;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// All members are static, so these fields describe one panel at a time; a second Awake in
    /// select-only mode overwrites the container fields.
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(GuildSetGroup))]
    public class HotGuildSetGroup
    {
        /// <summary>
        /// Bound to the DesInput2 label and the _desInput input. It stays null unless Awake ran
        /// with isOnlySelectChat, and Awake sets it together with _chooseContainer2, so later code
        /// checks only this field before using both.
        /// </summary>
        private static ChatChooseContainer _chooseContainer1;
        /// <summary>
        /// Bound to the NoticeInput2 label and the _noticeInput input; set only next to
        /// _chooseContainer1.
        /// </summary>
        private static ChatChooseContainer _chooseContainer2;

        /// <summary>
        /// Each replacement that invokes one of these fields uses the field named after itself;
        /// OnSelectIndexChanged has no matching field and does all its work here.
        /// </summary>
        private static wxb.Hotfix __Hotfix_Awake;
        private static wxb.Hotfix __Hotfix_ResetUI;
        private static wxb.Hotfix __Hotfix_OnFightClick;
        private static wxb.Hotfix __Hotfix_OnChatInfoAdd;
        private static wxb.Hotfix __Hotfix_OnNoticeClick;
        private static wxb.Hotfix __Hotfix_OnDesClick;
        private static wxb.Hotfix __Hotfix_OnGuildNoticClick;
        private static wxb.Hotfix __Hotfix_OnRecruitClick;
        private static wxb.Hotfix __Hotfix_OnQuitClick;
        private static wxb.Hotfix __Hotfix_OnMailClick;
        private static wxb.Hotfix __Hotfix_OnGuildAttrChangeBack;
        private static wxb.Hotfix __Hotfix_OnDisable;
        private static wxb.Hotfix __Hotfix_OnEnable;
        private static wxb.Hotfix __Hotfix_OnGuildNoticeChanged;

        [ReplaceFunction]
        private static void Awake(GuildSetGroup panel)
        {
            // Runs before the mode switch below, so the visibility changes here are applied after
            // that call and win over any it makes.
            __Hotfix_Awake.Invoke(panel);
            // Select-only mode: the typed inputs are hidden, the label versions are shown, and a
            // HotfixItem added to each ChooseContainer builds a ChatChooseContainer that is kept
            // for later text updates.
            if (HotChatPanel.isOnlySelectChat)
            {
                UIInput quitUIInput = panel.GetPrivateField("_desInput") as UIInput;
                UIInput noticeUIInput = panel.GetPrivateField("_noticeInput") as UIInput;
                quitUIInput.gameObject.SetActive(false);

                noticeUIInput.gameObject.SetActive(false);

                panel.transform.Find("ScrollView/GuildSetManage/NoticeInput2").gameObject.SetActive(true);
                panel.transform.Find("ScrollView/GuildSetManage/DesInput2").gameObject.SetActive(true);

                // InitWithHotfixName creates the panel object by the ChatChooseContainer type
                // name, and the next line reads it back through chooser1.panel.
                HotfixItem chooser1 = panel.transform.Find("ScrollView/GuildSetManage/ChooseContainer1").AddComponent<HotfixItem>();
                chooser1.InitWithHotfixName(typeof(ChatChooseContainer).Name);
                _chooseContainer1 = chooser1.panel as ChatChooseContainer;
                // The description label pairs with the _desInput input, even though the local
                // variable holding that input is named quitUIInput.
                _chooseContainer1.desLabel = panel.transform.Find("ScrollView/GuildSetManage/DesInput2").GetComponent<UILabel>();
                _chooseContainer1.input = quitUIInput;
                // Both containers start hidden; ResetUI hides them again on every reset.
                _chooseContainer1.gameObject.SetActive(false);

                HotfixItem chooser2 = panel.transform.Find("ScrollView/GuildSetManage/ChooseContainer2").AddComponent<HotfixItem>();
                chooser2.InitWithHotfixName(typeof(ChatChooseContainer).Name);
                _chooseContainer2 = chooser2.panel as ChatChooseContainer;
                _chooseContainer2.desLabel = panel.transform.Find("ScrollView/GuildSetManage/NoticeInput2").GetComponent<UILabel>();
                _chooseContainer2.input = noticeUIInput;
                _chooseContainer2.gameObject.SetActive(false);
            }
            else
            {
                // Free-text mode: the inputs stay visible but their BoxColliders are disabled, so
                // taps never reach them. Text changes happen through the alert opened by
                // OnNoticeClick and OnDesClick.
                UIInput quitUIInput = panel.GetPrivateField("_desInput") as UIInput;
                UIInput noticeUIInput = panel.GetPrivateField("_noticeInput") as UIInput;
                quitUIInput.gameObject.SetActive(true);
                quitUIInput.GetComponent<BoxCollider>().enabled = false;

                noticeUIInput.gameObject.SetActive(true);
                noticeUIInput.GetComponent<BoxCollider>().enabled = false;
                panel.transform.Find("ScrollView/GuildSetManage/NoticeInput2").gameObject.SetActive(false);
                panel.transform.Find("ScrollView/GuildSetManage/DesInput2").gameObject.SetActive(false);
                panel.transform.Find("ScrollView/GuildSetManage/ChooseContainer1").gameObject.SetActive(false);
                panel.transform.Find("ScrollView/GuildSetManage/ChooseContainer2").gameObject.SetActive(false);
            }
        }

        [ReplaceFunction]
        private static void ResetUI(GuildSetGroup source)
        {
            __Hotfix_ResetUI.Invoke(source);
            // Checking _chooseContainer1 alone is enough because Awake assigns both container
            // fields together.
            if (_chooseContainer1 != null)
            {
                _chooseContainer1.gameObject.SetActive(false);
                _chooseContainer2.gameObject.SetActive(false);
            }
            // The icon, the labels and the quit controls are refreshed only when guild info
            // exists; otherwise they keep their last state.
            if (GuildManager.currentGuildInfo != null)
            {
                (source.GetPrivateField("_icon") as IconLoad).Init("Icon/Guild", GuildManager.currentGuildInfo.guildIcon);
                if (_chooseContainer1 != null)
                {
                    _chooseContainer1.desLabel.text = GuildManager.currentGuildInfo.des;
                    _chooseContainer2.desLabel.text = GuildManager.currentGuildInfo.notice;
                }
                // RefreshPreQuit runs on each reset and again through OnPreQuitBack whenever the
                // pre-quit state changes.
                RefreshPreQuit(source);
            }

          
            //公会邮件入口屏蔽
            if (HotfixUserManager.isOpinionLimit)
            {
                // When isOpinionLimit is set, the mail button is hidden. Turning on hideInactive
                // and calling Reposition closes the gap it leaves in the parent grid.
                GameObject mailObj = source.GetPrivateField("_mailBtn") as GameObject;
                mailObj.SetActive(false);
                UIGrid group = mailObj.GetComponentInParent<UIGrid>();
                if (group != null)
                {
                    group.hideInactive = true;
                    group.Reposition();
                }
            }
        }

        /// <summary>
        /// Seconds from the server local time until preQuitTime. The cast truncates toward zero, so
        /// 90.7 seconds left gives 90, and a time already passed gives zero or a negative number.
        /// </summary>
        public static long GetGuildPreQuitTime()
        {
            DateTime time = HotfixGuildManager.preQuitTime;
            DateTime nowTime = TimeManager.GetServerLocalDateTime();
            return (long)(time - nowTime).TotalSeconds;
        }

        /// <summary>
        /// There are three states. During a guild war the normal quit button is hidden and either
        /// the cancel controls (a pre-quit is booked) or the pre-quit controls show. Outside a war
        /// only the normal quit button shows. The Pre* children are looked up by name and may be
        /// missing, hence the null checks; _quitBtn is not checked.
        /// </summary>
        private static void RefreshPreQuit(GuildSetGroup source)
        {
            Transform preQuitBtn = source.transform.Find("PreQuitButton");
            Transform preCancelBtn = source.transform.Find("PreCancelButton");
            Transform preQuitLabelObj = source.transform.Find("PreQuitLabel");
            Transform preCancelLabelObj = source.transform.Find("PreCancelLabel");
            GameObject _quitBtn = source.GetPrivateField("_quitBtn") as GameObject;
            if (HotfixGuildManager.IsInGuildWar())
            {
                _quitBtn.SetActive(false);
                if (HotfixGuildManager.isPreQuit)
                {
                    if (preQuitBtn != null)
                    {
                        preQuitBtn.gameObject.SetActive(false);
                    }
                    if (preQuitLabelObj != null)
                    {
                        preQuitLabelObj.gameObject.SetActive(false);
                    }
                    if (preCancelBtn != null)
                    {
                        preCancelBtn.gameObject.SetActive(true);
                    }
                    if (preCancelLabelObj != null)
                    {
                        preCancelLabelObj.gameObject.SetActive(true);
                        // The countdown is formatted once here and does not tick; it changes only
                        // when RefreshPreQuit runs again.
                        long leaveTime = GetGuildPreQuitTime();
                        preCancelLabelObj.GetComponent<UILabel>().text = string.Format(LangDefined.GetText("已预约,将于{0}后退出公会"), GetTimeDes(leaveTime));
                    }
                }
                else
                {
                    if (preQuitBtn != null)
                    {
                        preQuitBtn.gameObject.SetActive(true);
                    }
                    if (preQuitLabelObj != null)
                    {
                        preQuitLabelObj.gameObject.SetActive(true);
                    }
                    if (preCancelBtn != null)
                    {
                        preCancelBtn.gameObject.SetActive(false);
                    }
                    if (preCancelLabelObj != null)
                    {
                        preCancelLabelObj.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                _quitBtn.SetActive(true);

                if (preQuitBtn != null)
                {
                    preQuitBtn.gameObject.SetActive(false);
                }
                if (preCancelBtn != null)
                {
                    preCancelBtn.gameObject.SetActive(false);
                }
                if (preQuitLabelObj != null)
                {
                    preQuitLabelObj.gameObject.SetActive(false);
                }
                if (preCancelLabelObj != null)
                {
                    preCancelLabelObj.gameObject.SetActive(false);
                }
            }
        }
        /// <summary>
        /// Splits seconds into days, hours and whole minutes and drops the leftover seconds. For
        /// 90061: 90061 / 86400 = 1 day with 3661 left, 3661 / 3600 = 1 hour with 61 left, and 61 /
        /// 60 = 1 minute, giving 1, 1, 1.
        /// </summary>
        private static string GetTimeDes(long seconds)
        {
            // A time of zero or below prints all zeros.
            if (seconds <= 0)
            {
                return string.Format(LangDefined.GetText("{0}天{1}时{2}分"), 0,0,0);
            }
            long daySeconds = 3600 * 24;
            long day = seconds / daySeconds;
            seconds = seconds % daySeconds;
            long hourSeconds = 3600;
            long hour = seconds / hourSeconds;
            seconds = seconds % hourSeconds;
            long munSeconds = 60;
            long mun = seconds / munSeconds;

            // A positive time under one minute is shown as one minute, so 45 seconds prints 0, 0,
            // 1 and a pending countdown never reads all zero.
            if (day == 0 && hour == 0 && mun == 0)
            {
                mun = 1;
            }
            return string.Format(LangDefined.GetText("{0}天{1}时{2}分"), day,hour,mun);
        }


        [ReplaceFunction]
        private static void OnFightClick(GuildSetGroup source, GameObject go)
        {
            // _canFightSave works as a toggle. When it is false, the click only flips it to true.
            // When it is true, the input is checked and saved, then the flag flips back to false.
            // Invalid input restores the guild's current limit and returns before the flip, so the
            // flag stays true.
            bool _canFightSave = (bool)source.GetPrivateField("_canFightSave");
            UIInput _fightInput = (UIInput)source.GetPrivateField("_fightInput");

            if (_canFightSave)
            {
                string str = _fightInput.value;
                if (string.IsNullOrEmpty(str))
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("战力要求不能为空"));
                  
                    _fightInput.value = GuildManager.currentGuildInfo.fightLimit.ToString();
                    return;
                }
                int fightLimit = str.ToInt32();
                if (fightLimit < 0)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("战斗力限制需要大于等于0"));
                    _fightInput.value = GuildManager.currentGuildInfo.fightLimit.ToString();
                    return;
                }
                // fightLimit is known to be non-negative here, so the cast to uint keeps its value.
                GuildManager.AlterGuildSettingToLevel((uint)fightLimit);
            }
            source.SetPrivateField("_canFightSave", !_canFightSave);
        }


        /// <summary>
        /// Reacts only to messages the current role sent itself: a recruit message for the current
        /// guild, or a guild war message. This gives feedback for sends made from OnRecruitClick
        /// and OnGuildNoticClick.
        /// </summary>
        [ReplaceFunction]
        private static void OnChatInfoAdd(GuildSetGroup source, ChatInfo info)
        {
            if (info != null)
            {
                if (info.userId == UserManager.roleId)
                {
                    if (info.type == (uint)ChatType.RECRUIT && info.paramId == GuildManager.currentGuildInfo.id)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("招募信息已经发送"));
                    }else if (info.type == (uint)ChatType.GUILDWAR)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("公会战通知已发出"));
                    }
                }
            }
        }

        /// <summary>
        /// In select-only mode the notice is picked from ChooseDesPanel. The callback hides that
        /// panel and sends the chosen entry's key, not its text, but only when the entry's text
        /// differs from the current notice. Otherwise an alert shows the current notice for free
        /// editing.
        /// </summary>
        [ReplaceFunction]
        private static void OnNoticeClick(GuildSetGroup source, GameObject go)
        {
            if (HotChatPanel.isOnlySelectChat)
            {
                // This handler passes 1 and OnDesClick passes 2; the callback shapes are otherwise
                // the same.
                OpenChooseDesPanelParm parm = OpenChooseDesPanelParm.GetData(1);
                parm.chooseCallback = (data) => {
                    UIManager.HideModule(nameof(ChooseDesPanel));
                    if (data != null && data.des != GuildManager.currentGuildInfo.notice)
                    {
                        GuildManager.operateHandler.AlterGuildNotice(data.key, GuildNameType.Notice);
                    }
                };
                UIManager.ShowModule(nameof(ChooseDesPanel), parm);
            }
            else
            {
                Action<object> call = (obj) => {
                    // The confirmed value is trimmed first, so input made only of spaces counts as
                    // empty and is rejected with a tip. Text equal to the current notice is
                    // dropped without a request.
                    string tar = obj.ToString().Trim();
                    if (string.IsNullOrEmpty(tar))
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("公会公告不能为空"));
                        return;
                    }
                    if (tar == GuildManager.currentGuildInfo.notice)
                    {
                        return;
                    }
                    GuildManager.operateHandler.AlterGuildNotice(tar, GuildNameType.Notice);
                };
                AlertInfo info = new AlertInfo();
                info.message = GuildManager.currentGuildInfo.notice;
                info.OnConfirm = call;
                info.title = LangDefined.GetText("公会公告");
                UIManager.ShowAlert(nameof(DefaultConfirmMessagePanel), info);
            }
         
        }


        /// <summary>
        /// Mirrors OnNoticeClick for the guild description: same two modes, but it compares against
        /// des and sends GuildNameType.Des.
        /// </summary>
        [ReplaceFunction]
        private static void OnDesClick(GuildSetGroup source, GameObject go)
        {
            if (HotChatPanel.isOnlySelectChat)
            {
                OpenChooseDesPanelParm parm = OpenChooseDesPanelParm.GetData(2);
                parm.chooseCallback = (data) => {
                    UIManager.HideModule(nameof(ChooseDesPanel));
                    if (data != null && data.des != GuildManager.currentGuildInfo.des)
                    {
                        GuildManager.operateHandler.AlterGuildNotice(data.key,GuildNameType.Des);
                    }
                };
                UIManager.ShowModule(nameof(ChooseDesPanel), parm);
            }
            else
            {
                Action<object> call = (obj) => {
                    // Trimmed like the notice text; an empty result shows a tip and an unchanged
                    // one sends nothing.
                    string tar = obj.ToString().Trim();
                    if (string.IsNullOrEmpty(tar))
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("公会宣言不能为空"));
                        return;
                    }
                    if (tar == GuildManager.currentGuildInfo.des)
                    {
                        return;
                    }
                    GuildManager.operateHandler.AlterGuildNotice(tar, GuildNameType.Des);
                };
                AlertInfo info = new AlertInfo();
                info.message = GuildManager.currentGuildInfo.des;
                info.OnConfirm = call;
                info.title = LangDefined.GetText("公会宣言");
                UIManager.ShowAlert(nameof(DefaultConfirmMessagePanel), info);
            }
           
        }


        [ReplaceFunction]
        private static void OnGuildNoticClick(GuildSetGroup source, GameObject go)
        {
            // Only a leader or vice leader sends the guild war chat broadcast; other roles get no
            // response.
            GuildMember me = GuildManager.currentGuildInfo.me;
            if (me.Role == GuildRole.Leader || me.Role == GuildRole.ViceLeader)
            {
                ChatManager.SendChatMessage(LangDefined.GetText("公会战开始啦，大家快来报名哦"),ChatType.GUILDWAR, 0, null,0,true);
            }
        }


        [ReplaceFunction]
        private static void OnRecruitClick(GuildSetGroup source, GameObject go)
        {
            GuildMember me = GuildManager.currentGuildInfo.me;
            if (me.Role == GuildRole.Leader || me.Role == GuildRole.ViceLeader)
            {
                // The cooldown is counted in seconds from lastRecruitDate. With chatRecruitCD at
                // 60 and the last recruit 45 seconds ago, 45 < 60 blocks the send and shows the
                // tip.
                if ((TimeManager.GetServerLocalDateTime() - GuildManager.lastRecruitDate).TotalSeconds < ProjectDefined.GetInstance().chatRecruitCD)
                {
                    UIManager.ShowFloatTips(string.Format(LangDefined.GetText("公会招募冷却时间为{0}秒"), ProjectDefined.GetInstance().chatRecruitCD));
                    return;
                }
                // The message text is null; the confirmation tip comes later from OnChatInfoAdd
                // when the echo arrives.
                ChatManager.SendChatMessage(null, ChatType.RECRUIT,0,null,0,true);
            }
        }



        [ReplaceFunction]
        private static void OnQuitClick(GuildSetGroup source, GameObject go)
        {
            // The checks run in order. A guild war at status 2 with the player signed in blocks
            // every role first. Then vice leaders and members get a confirmation, and a leader may
            // only disband when alone.
            if (GuildWarNewManager.GetStatus() == 2 && GuildWarNewManager.IsSignIn())
            {
                UIManager.ShowFloatTips(LangDefined.GetText("取消公会战报名才能退出公会"), 1f);
            }
            else if (GuildManager.currentGuildInfo.me.Role == GuildRole.ViceLeader || GuildManager.currentGuildInfo.me.Role == GuildRole.Member)
            {
                // guildRejoinCD is in seconds and is passed in hours, so 86400 gives 86400 / 3600f
                // = 24.
                if (ProjectDefined.GetInstance().guildRejoinCD > 0)
                {
                    UIManager.ShowAlert(nameof(DefaultConfirmAlertPanel), string.Format(LangDefined.GetText("退是否确认退出公会(退出后24小时无法加入或创建公会，公会任务进度清理)?"),
                        StringUtil.ParseNumberToStringOneDecimal(ProjectDefined.GetInstance().guildRejoinCD / 3600f)),
                        GuildManager.OnConfrimQuit);
                }
                else
                {
                    UIManager.ShowAlert(nameof(DefaultConfirmAlertPanel), LangDefined.GetText("退是否确认退出公会(公会任务进度清零)?"),
                        GuildManager.OnConfrimQuit);
                }
            }
            else if (GuildManager.currentGuildInfo.me.Role == GuildRole.Leader)
            {
                // A leader leaving means disbanding, so it is allowed only when currentNum is 1 or
                // less.
                if (GuildManager.currentGuildInfo.currentNum > 1)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("公会只剩最后一人时会长才可以选择退会"),1f);
                    return;
                }
                UIManager.ShowAlert(nameof(DefaultConfirmAlertPanel), LangDefined.GetText("是否确认解散公会?"),OnQuitConfirm);
            }
        }
        /// <summary>
        /// The confirmation argument is ignored; confirming always disbands the guild.
        /// </summary>
        private static void OnQuitConfirm(object obj)
        {
            GuildManager.BreakUpCuild();
        }

        [ReplaceFunction]
        private static void OnMailClick(GuildSetGroup source, GameObject go)
        {
            // Leaders and vice leaders only. The mail panel opens only once strictly more than
            // guildMailCD seconds have passed since lastMailTime. With a cooldown of 300 and 120
            // seconds elapsed, the tip reports 180 seconds left, printed from a double.
            GuildMember me = GuildManager.currentGuildInfo.me;
            if (me.Role == GuildRole.Leader || me.Role == GuildRole.ViceLeader)
            {
                TimeSpan cd = TimeManager.GetServerLocalDateTime() - HotGuildManager.lastMailTime;
                if (cd.TotalSeconds > HotProjectDefined.guildMailCD)
                {
                    UIManager.ShowModule(nameof(GuildMailPanel));
                }
                else
                {
                    UIManager.ShowFloatTips(string.Format(LangDefined.GetText("邮件冷却中,剩余冷却时间{0}秒"), HotProjectDefined.guildMailCD - cd.TotalSeconds));
                }
            }
        }

        [ReplaceFunction]
        private static void OnGuildAttrChangeBack(GuildSetGroup source)
        {
            // The tab is set before the invoked call: Approve maps to index 0 and any other
            // approval type to index 1, the same mapping OnSelectIndexChanged uses.
            TabBar _tabContainer = source.GetPrivateField("_tabContainer") as TabBar;
            _tabContainer.SelectIndex = GuildManager.currentGuildInfo.approvalType == (int)GuildApprovalType.Approve ? 0 : 1;
            __Hotfix_OnGuildAttrChangeBack.Invoke(source);
        }

        /// <summary>
        /// Index 0 selects approval and hides the automatic options. Index 1 selects join by level,
        /// shows the options, resets the fight input to the guild's limit and arms _canFightSave so
        /// the next OnFightClick saves. No setting is sent on the first call, and _isFirst is
        /// cleared after any index, including ones outside 0 and 1.
        /// </summary>
        [ReplaceFunction]
        private static void OnSelectIndexChanged(GuildSetGroup source, int index)
        {
            bool _isFirst = (bool)source.GetPrivateField("_isFirst");
            GameObject _automaticObj = source.GetPrivateField("_automaticObj") as GameObject;
            switch (index)
            {
                case 0:
                    _automaticObj.SetActive(false);
                    if (!_isFirst)
                    {
                        GuildManager.AlterGuildSetting((byte)GuildApprovalType.Approve);
                    }
                    break;
                case 1:
                    _automaticObj.SetActive(true);
                    source.SetPrivateField("_canFightSave", true);
                    (source.GetPrivateField("_fightInput") as UIInput).value = GuildManager.currentGuildInfo.fightLimit.ToString();
                    if (!_isFirst)
                    {
                        GuildManager.AlterGuildSetting((byte)GuildApprovalType.JoinLevel);
                    }
                    break;
            }
            _isFirst = false;
            source.SetPrivateField("_isFirst", _isFirst);
        }


        [ReplaceFunction]
        private static void OnDisable(GuildSetGroup source)
        {
            // Unsubscribes what OnEnable added. Clearing _source makes any late OnPreQuitBack do
            // nothing.
            __Hotfix_OnDisable.Invoke(source);

            Transform preQuitBtn = source.transform.Find("PreQuitButton");
            if (preQuitBtn != null)
            {
                UIEventListener.Get(preQuitBtn.gameObject).onClick -= OnPreQuitClick;
            }
            Transform preCancelBtn = source.transform.Find("PreCancelButton");
            if (preCancelBtn != null)
            {
                UIEventListener.Get(preCancelBtn.gameObject).onClick -= OnPreCancelClick;
            }
            HotfixGuildManager.OnPreQuitBack -= OnPreQuitBack;
            _source = null;
        }
        /// <summary>
        /// The panel that is currently enabled, or null; it is read only by OnPreQuitBack.
        /// </summary>
        private static GuildSetGroup _source;
        [ReplaceFunction]
        private static void OnEnable(GuildSetGroup source)
        {
            // The subscriptions here use += with no guard, so two OnEnable calls without an
            // OnDisable between them would fire each handler twice.
            _source = source;
            Transform preQuitBtn = source.transform.Find("PreQuitButton");
            if (preQuitBtn != null)
            {
                UIEventListener.Get(preQuitBtn.gameObject).onClick += OnPreQuitClick;
            }
            Transform preCancelBtn = source.transform.Find("PreCancelButton");
            if (preCancelBtn != null)
            {
                UIEventListener.Get(preCancelBtn.gameObject).onClick += OnPreCancelClick;
            }
            HotfixGuildManager.OnPreQuitBack += OnPreQuitBack;
            __Hotfix_OnEnable.Invoke(source);
        }

        /// <summary>
        /// The bool argument is ignored. The refresh happens only while a panel is enabled and its
        /// own GameObject is active.
        /// </summary>
        private static void OnPreQuitBack(bool obj)
        {
            if (_source != null)
            {
                if (_source.gameObject.activeSelf)
                {
                    RefreshPreQuit(_source);
                }
            }
        }

        /// <summary>
        /// Works only when a pre-quit is booked and passes true to ReqPreQuit, while OnPreQuitClick
        /// passes false.
        /// </summary>
        private static void OnPreCancelClick(GameObject go)
        {
            if (!HotfixGuildManager.isPreQuit)
            {
                return;
            }
            HotfixGuildManager.ReqPreQuit(true);
        }

        /// <summary>
        /// Does nothing if a pre-quit is already booked or IsCanPreQuit(true) refuses. It applies
        /// the same last-member rule for leaders as OnQuitClick, then sends the request only after
        /// the player confirms.
        /// </summary>
        private static void OnPreQuitClick(GameObject go)
        {
            if (HotfixGuildManager.isPreQuit)
            {
                return;
            }
            if (!HotfixGuildManager.IsCanPreQuit(true))
            {
                return;
            }
            if (GuildManager.currentGuildInfo.me.Role == GuildRole.Leader)
            {
                if (GuildManager.currentGuildInfo.currentNum > 1)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("公会只剩最后一人时会长才可以选择退会"), 1f);
                    return;
                }
            }
            UIManager.ShowAlert(nameof(DefaultConfirmAlertPanel), LangDefined.GetText("预约成功后,将在公会战结束时自动退出公会，是否确认预约?"),
                (o) => HotfixGuildManager.ReqPreQuit(false));
        }

        [ReplaceFunction]
        private static void OnGuildNoticeChanged(GuildSetGroup source, string name, GuildNameType type)
        {
            // Without the select-only containers every change goes to the invoked call. With them,
            // a name change still goes there, while notice and description changes refresh the
            // labels from currentGuildInfo rather than from the name argument. Any other type is
            // ignored.
            if (_chooseContainer1 == null)
            {
                __Hotfix_OnGuildNoticeChanged.Invoke(source, name, type);
            }else if (type == GuildNameType.Name)
            {
                __Hotfix_OnGuildNoticeChanged.Invoke(source, name, type);
            }else if (type == GuildNameType.Notice)
            {
                _chooseContainer2.desLabel.text = GuildManager.currentGuildInfo.notice;
            }else if (type == GuildNameType.Des)
            {
                _chooseContainer1.desLabel.text = GuildManager.currentGuildInfo.des;
            }
        }
    }
}
