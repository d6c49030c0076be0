/*
 * Replaces methods of several guild UI classes in place. Each class tagged ReplaceType stands in
 * for the named module type, and its ReplaceFunction methods take that type's instance as the
 * first argument. Where a class keeps a __Hotfix_ field of the same name, Invoke on it runs the
 * replaced method first, or after a small change to its input. The code then rewires buttons,
 * labels, red points and search requests. Private members of the target are reached through
 * reflection helpers that get and set fields and call private methods by name. OnEnable and
 * OnDisable pairs add and remove the same click handlers so that no subscription piles up across
 * activations.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using wxb;
using Dalnoro;
using Dalnoro.App;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Dalnoro.App.Notify;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.App.Guild;
using Dalnoro.Utils;
using Dalnoro.App.Loader;
using Dalnoro.App.User;
using Dalnoro.Module;
using Dalnoro.App.Arena;
using Dalnoro.App.Utils;
using Dalnoro.App.Login;
using Dalnoro.App.TimeDate;

namespace Dalnoro.Hotfix {

	/// <summary>
	/// Extends the guild list entry so a guild the player already qualifies for shows a JoinButton
	/// in place of the apply button. It also adds a server area suffix to the name and fills the
	/// liveness score.
	/// </summary>
	[AutoInitAndRelease]
	[ReplaceType(typeof(Dalnoro.Module.GuildCreateItem))]
    class HotGuildCreateItem
	{
        /// <summary>
        /// Each of these fields is the handle that Invoke uses to run the replaced method of the
        /// same name.
        /// </summary>
        static wxb.Hotfix __Hotfix_RefreshUI;
        static wxb.Hotfix __Hotfix_OnEnable;
        static wxb.Hotfix __Hotfix_OnDisable;

        [ReplaceFunction]
        static void RefreshUI(GuildCreateItem source)
        {
            // The replaced RefreshUI runs first, so the button and label states it sets are the
            // base that the lines below override.
            __Hotfix_RefreshUI.Invoke(source);

            GuildInfo _info = source.GetPrivateField("_info") as GuildInfo ;
            GameObject _applyBtn = source.GetPrivateField("_applyBtn") as GameObject;
            GameObject _joinBtn = source.transform.Find("JoinButton").gameObject;
            // The default is apply shown and join hidden. Only the qualifying case below swaps
            // them, so a null _info or an already applied guild keeps the apply button.
            _applyBtn.SetActive(true);
            _joinBtn.SetActive(false);

            if (_info != null)
            {
                if (!_info.isApply)
                {
                    // With no arena player info, power counts as 0. In that case any positive
                    // fightLimit fails the check below and the apply button stays.
                    var playerFightPower = ArenaManager.arenaHandler.myPlayerInfo != null ? ArenaManager.arenaHandler.myPlayerInfo.fightPower : 0;
                    // All three conditions must hold: approvalType 1, enough power and enough
                    // level. For example, with fightLimit 1000, power 1200, levelLimit 20 and
                    // level 25 the join button shows. With power 900 it does not.
                    if (_info.approvalType == 1 && _info.fightLimit <= playerFightPower && 
                            _info.levelLimit <= UserManager.level)
                    {
                        _applyBtn.SetActive(false);
                        _joinBtn.SetActive(true);
                    }
                }
                UILabel _nameLabel = source.GetPrivateField("_nameLabel") as UILabel;
                string serverId;
                // The area suffix is added only when ServerId exists and parses as a uint.
                // Otherwise the name the replaced method wrote is left as it is.
                if (_info.passHotData.TryGetValue("ServerId", out serverId) && uint.TryParse(serverId, out var _serverId))
                {
                    _nameLabel.text = _info.name + "·" + LoginManager.GetAreaShow(_serverId);
                }
                
                UILabel _liveness = source.transform.Find("scoreSpirte/scoreLabel").GetComponent<UILabel>();
                // The serverId variable is reused here to hold the Liveness string. A missing map
                // or key shows "0".
                if (_info.passHotData != null && _info.passHotData.TryGetValue("Liveness", out serverId))
                {
                    _liveness.text = serverId.ToInt32().ToString();
                }
                else
                {
                    _liveness.text = "0";
                }
            }

        }

        [ReplaceFunction]
        static void OnEnable(GuildCreateItem source)
        {
            // The handler is added after the replaced OnEnable has run. The join button's clicks
            // go to the item's own private OnApplyClick, so joining shares the apply path.
            __Hotfix_OnEnable.Invoke(source);
            var _joinBtn = source.transform.Find("JoinButton").gameObject;
            var _listener = UIEventListener.Get(_joinBtn);
            UIEventListener.VoidDelegate _listenr = ClassPrivateTool.GetDelegate(typeof(UIEventListener.VoidDelegate), "OnApplyClick", source.GetType(), source) as UIEventListener.VoidDelegate;
            _listener.onClick += _listenr;
        }

        [ReplaceFunction]
        static void OnDisable(GuildCreateItem source) {
            __Hotfix_OnDisable.Invoke(source);

            var _joinBtn = source.transform.Find("JoinButton").gameObject;
            var _listener = UIEventListener.Get(_joinBtn);
            // Delegates compare by method and target. A delegate rebuilt here for the same
            // OnApplyClick on the same source therefore removes the one added in OnEnable.
            UIEventListener.VoidDelegate _listenr = ClassPrivateTool.GetDelegate(typeof(UIEventListener.VoidDelegate), "OnApplyClick", source.GetType(), source) as UIEventListener.VoidDelegate;
            _listener.onClick -= _listenr;
        }
    }

    /// <summary>
    /// Changes how guild search results are ordered and how the name search, server id search and
    /// full-guild toggle drive requests.
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(Dalnoro.Module.GuildJoinGroup))]
    class HotGuildJoinGroup {
        static wxb.Hotfix __Hotfix_OnGuildListBack;
        static wxb.Hotfix __Hotfix_Init;
        static wxb.Hotfix __Hotfix_OnFindClick;
        static wxb.Hotfix __Hotfix_OnEnable;
        static wxb.Hotfix __Hotfix_OnDisable;

        /// <summary>
        /// Sorting happens before the replaced method runs, so the list it receives is already in
        /// liveness order. A null list is passed through unsorted.
        /// </summary>
        [ReplaceFunction]
        static void OnGuildListBack(GuildJoinGroup source, List<GuildInfo> infoList)
        {
            if (infoList != null) infoList.Sort(HotfixGuildManager.livenessSort);
            __Hotfix_OnGuildListBack.Invoke(source, infoList);
        }

	    /// <summary>
	    /// Orders guilds by level, highest first, then by currentNum, highest first. For example,
	    /// levels 5 and 3 give -1, so the level 5 guild comes first. Equal levels with 10 and 12
	    /// members give 1, so the 12-member guild comes first.
	    /// </summary>
	    static int HotfixSort(GuildInfo x, GuildInfo y)
        {
            if (x.level < y.level)
            {
                return 1;
            }
            if (x.level > y.level)
            {
                return -1;
            }

            if (x.currentNum < y.currentNum)
            {
                return 1;
            }
            if (x.currentNum > y.currentNum)
            {
                return -1;
            }

            return 0;
        }
        [ReplaceFunction]
        public static void Init(GuildJoinGroup source, bool refresh)
        {
            UIInput _input = source.GetPrivateField("_input") as UIInput;
            GameObject _noSearchedSign = source.GetPrivateField("_noSearchedSign") as GameObject;
            List<GuildInfo> _infoList = source.GetPrivateField("_infoList") as List<GuildInfo>;

            // Both inputs and the no-result sign are reset on every Init, whether or not a new
            // request is sent.
            _input.value = string.Empty;
            _noSearchedSign.SetActive(false);
            // A new search for all servers (id 0, no name) is sent when no list is cached or a
            // refresh is asked for. Otherwise the cached list is redrawn through the private
            // RefreshUI without a request.
            if (_infoList == null || refresh)
            {
                var _cutFullBtn = source.transform.Find("CutFullBtn").GetComponent<ToggleButton>();
                HotfixGuildManager.RequestSearchGuild( 0, null, _cutFullBtn.selected);
            }
            else
            {
                source.CallPrivateMethod("RefreshUI");
            }

            // InputIdLabel may be absent from the prefab, so every use of it checks for null.
            var _input1 = source.transform.Find("InputIdLabel")?.GetComponent<UIInput>();
            if (_input1 != null) {
                _input1.value = string.Empty;
            }
              
        }

        [ReplaceFunction]
        static void OnFindClick(GuildJoinGroup source, GameObject go) {
            UIInput _input = source.GetPrivateField("_input") as UIInput;
            var _input1 = source.transform.Find("InputIdLabel")?.GetComponent<UIInput>();
            var _cutFullBtn = source.transform.Find("CutFullBtn").GetComponent<ToggleButton>();
            // A search is sent if either the name input or the server id input has text.
            if (!string.IsNullOrEmpty(_input.value) || (_input1 != null && !string.IsNullOrEmpty(_input1.value)))
            {
                uint serverId = 0;
                if (_input1 != null) {
                    // uint.TryParse leaves serverId at 0 when the text is not a number. For
                    // example, "12a" searches with id 0 and only the name.
                    uint.TryParse(_input1.value,out serverId);
                }
                // Searches always pass false for the full-guild flag, unlike Init and refresh,
                // which read the toggle.
                HotfixGuildManager.RequestSearchGuild(serverId, _input.value, false);
            }
            else
            {
                // With both inputs empty, no request is sent and only the float tip is shown.
                UIManager.ShowFloatTips(LangDefined.GetText("请输入社团名字或者ID"), 1.0f);
            }
            // Both inputs are cleared after either branch, so a failed attempt also empties the
            // fields.
            if (_input1 != null) {
                _input1.value = string.Empty;
            }
            _input.value = string.Empty;

        }

        [ReplaceFunction]
        static void OnRefreshClick(GuildJoinGroup source, GameObject go) {
           var _cutFullBtn = source.transform.Find("CutFullBtn");
            // Refresh passes the toggle's current state as the full-guild flag, as Init does.
            HotfixGuildManager.RequestSearchGuild( 0, null, _cutFullBtn.GetComponent<ToggleButton>().selected);
        }

        [ReplaceFunction]
        static void OnEnable(GuildJoinGroup source) {
            __Hotfix_OnEnable.Invoke(source);
            
            var cutFullBtn = source.transform.Find("CutFullBtn");
            if(cutFullBtn != null) {
                // OnClickCutFullBtn is a static method. Every delegate built from it is equal, so
                // the matching removal in OnDisable takes it off.
                UIEventListener.Get(cutFullBtn.gameObject).onClick += OnClickCutFullBtn;
            }
        }

        [ReplaceFunction]
        static void OnDisable(GuildJoinGroup source) {
            __Hotfix_OnDisable.Invoke(source);

            var cutFullBtn = source.transform.Find("CutFullBtn");
            if (cutFullBtn != null) {
                UIEventListener.Get(cutFullBtn.gameObject).onClick -= OnClickCutFullBtn;
            }
        }

        /// <summary>
        /// Flips the toggle's state only. The new state takes effect at the next Init or refresh
        /// request, which reads ToggleButton.selected.
        /// </summary>
        public static void OnClickCutFullBtn(GameObject toggle) { 
            toggle.GetComponent<ToggleButton>().Toggle();
        }
    }

    /// <summary>
    /// Rebuilds the guild hall panel's setup and adds red points, a guild score bar and guild war
    /// entry rules.
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(Dalnoro.Module.GuildHallPanel))]
    class HotGuildHallPanel {
        /// <summary>
        /// Holds the panel only while it is enabled. OnDuplicateBossClick checks it so clicks after
        /// OnDisable open nothing.
        /// </summary>
        static GuildHallPanel _panel;
        static wxb.Hotfix __Hotfix_Awake;
        static wxb.Hotfix __Hotfix_Init;
        static wxb.Hotfix __Hotfix_OnEnable;
        static wxb.Hotfix __Hotfix_OnDisable;

        [ReplaceFunction]
        static void Awake(GuildHallPanel source) {
            // The replaced Awake is not invoked. The base panel setup is called directly on
            // BasePanel, and each private field is then filled by path lookup.
            ClassPrivateTool.CallPrivateMethod(source, typeof(BasePanel), "BaseAwake");

            Transform _panelTransform = source.transform;

            // close button
            GameObject _closeButton = _panelTransform.Find("Title/TopTween/CloseButton").gameObject;
            // Each SetPrivateField stores the found object under the field name given, so later
            // code in the panel reads it from there.
            ClassPrivateTool.SetPrivateField(source, "_closeButton", _closeButton);

            // background
            UIDynamicLoader _bgLoader = _panelTransform.AddComponent<UIDynamicLoader>();
            ClassPrivateTool.SetPrivateField(source, "_bgLoader", _bgLoader);
            _bgLoader.offsetOrder = 0;

            // info
            GuildInfoGroup _infoGroup = _panelTransform.Find("Container").AddComponent<GuildInfoGroup>();
            ClassPrivateTool.SetPrivateField(source, "_infoGroup", _infoGroup);

            // button
            UIGrid _buttonGrid = _panelTransform.Find("Right/ButtonGrid").GetComponent<UIGrid>();
            ClassPrivateTool.SetPrivateField(source, "_buttonGrid", _buttonGrid);

            ToggleButton _signInButton = _buttonGrid.transform.Find("SignInButton").GetComponent<ToggleButton>();
            ClassPrivateTool.SetPrivateField(source, "_signInButton", _signInButton);

            GameObject _eliteActionButton = _buttonGrid.transform.Find("EliteActionButton").gameObject;
            ClassPrivateTool.SetPrivateField(source, "_eliteActionButton", _eliteActionButton);

            GameObject _storeButton = _buttonGrid.transform.Find("StoreButton").gameObject;
            ClassPrivateTool.SetPrivateField(source, "_storeButton", _storeButton);

            GameObject _helpButton = _panelTransform.Find("Title/HelpContainer/HelpButton").gameObject;
            ClassPrivateTool.SetPrivateField(source, "_helpButton", _helpButton);

            PreviewLoad _bgLoad = _panelTransform.Find("TexBg").AddComponent<PreviewLoad>();
            ClassPrivateTool.SetPrivateField(source, "_bgLoad", _bgLoad);

            // red notify
            // base guild building button
            source.CallPrivateMethod("AddRedPoint", _signInButton.gameObject, 113, -154, 125);
            // 精英副本 博士兵副本按钮
            HotAddRedPoint(_eliteActionButton.gameObject, 20001, 0, 0);
            // 社团副本 redPoint
            var panel =_panelTransform.transform.Find("Right/ButtonGrid/TaskButton/RedPoint");//重叠-裁剪
            // HotAddRedPoint gives each notify type its own widget key, so two red points on the
            // same object stay separate.
            HotAddRedPoint(panel.gameObject,10008,0,0);

            var storeButton =_panelTransform.transform.Find("Right/ButtonGrid/DuplicateBossButton/RedPoint");//重叠-裁剪
            // These RedPoint children are optional in the prefab. A red point is attached only
            // when the path is found.
            if (storeButton != null)
            {
                HotAddRedPoint(storeButton.gameObject, 10042, 0, 0);
            }

            var eliteActionButton = _panelTransform.transform.Find("Right/ButtonGrid/TaskButton/RedPoint");//重叠-裁剪
            if (eliteActionButton != null)
            {
                HotAddRedPoint(eliteActionButton.gameObject, 10050, 0, 0);
            }

            var guildWarButton =_panelTransform.transform.Find("Right/ButtonGrid/GuildWarButton/RedPoint");//重叠-裁剪
            if (guildWarButton != null)
            {
                HotAddRedPoint(guildWarButton.gameObject, 10081, 0, 0);
            }

            // guild close
            _panelTransform.AddComponent<GuildCloseWhenExit>();
        }

        [ReplaceFunction]
        static void Init(GuildHallPanel source, object obj = null, bool isResume = false) {
            // The replaced Init runs first. The resource bar is then shown again on every Init,
            // resumes included.
            __Hotfix_Init.Invoke(source, obj, isResume);
            AddBar(source);
            var status = GuildWarNewManager.GetStatus();
            // Fight status is requested only when the guild has reached the war opening level and
            // the war status is neither 0 nor 1, the same statuses that OnGuildWarClick treats as
            // not open.
            if(((GuildInfo)GuildManager.currentGuildInfo).level >= HotProjectDefined.guildWarOpenLevel && status != 0 && status != 1) GuildWarNewManager.RequestFightStatus();
        }

        static void AddBar(GuildHallPanel source) {
            GameObject resourceBar = source.transform.Find("resourceBar").gameObject;
            if (resourceBar != null)
            {
                ResourcesToolBarInfo resourcesToolBarInfo = new ResourcesToolBarInfo();
                resourcesToolBarInfo.parent = resourceBar;
                // The bar holds a single item, the guild score. Its add button callback is cleared
                // so the bar only shows the value.
                List<ResourcesBarItemInfo> itemList = ComponentUtil.CreateResourceBar(new uint[] { HotfixItemFixedId.GuildScore });
                itemList[0].addButtonBack = null;
                resourcesToolBarInfo.infoList = itemList;
                UIManager.ShowWidget("ResourcesToolBar", "GuildHallPanelResourcesToolBar", resourcesToolBarInfo, "tl");
            }
        }

        /// <summary>
        /// The widget key joins the type with the panel name. For example, type 10008 gives
        /// "10008GuildHallPanel", which keeps one tip per type.
        /// </summary>
        static void HotAddRedPoint(GameObject go, int type, int x = 0, int y = 0)
        {
            NotifyInfo info = new NotifyInfo();
			info.attachObject = go;
			info.type = type;
			info.offsetX = x;
			info.offsetY = y;
            UIManager.ShowWidget("NotifyRoundTip", ""+type+"GuildHallPanel", info, "c", 0.0f);
        }

        [ReplaceFunction]
		protected static void OnEnable(GuildHallPanel panel) {
            __Hotfix_OnEnable.Invoke(panel);

			GameObject duplicateBoss = panel.transform.Find ("Right/ButtonGrid/DuplicateBossButton").gameObject;
			GameObject taskButton = panel.transform.Find ("Right/ButtonGrid/TaskButton").gameObject;
			GameObject scoreRankBtn = panel.transform.Find ("Right/ScoreRankBtn").gameObject;
            GameObject redButton = panel.transform.Find("Right/ButtonGrid/RedButton").gameObject;
            GameObject guildWarButton = panel.transform.Find("Right/ButtonGrid/GuildWarButton").gameObject;
			UIEventListener.Get(duplicateBoss).onClick += OnDuplicateBossClick;
			UIEventListener.Get(taskButton).onClick += OnTaskButtonClick;
            UIEventListener.Get(scoreRankBtn).onClick += OnScoreClick;
            UIEventListener.Get(redButton).onClick += OnRedClick;
            UIEventListener.Get(guildWarButton).onClick += OnGuildWarClick;
			// Set last, after the handlers are attached, and cleared first in OnDisable before the
			// replaced method runs.
			_panel = panel;
		}

		[ReplaceFunction]
		protected static void OnDisable(GuildHallPanel panel) {
			_panel = null;
            __Hotfix_OnDisable.Invoke(panel);

            GameObject duplicateBoss = panel.transform.Find("Right/ButtonGrid/DuplicateBossButton").gameObject;
			GameObject taskButton = panel.transform.Find("Right/ButtonGrid/TaskButton").gameObject;
			GameObject scoreRankBtn = panel.transform.Find("Right/ScoreRankBtn").gameObject;
            GameObject redButton = panel.transform.Find("Right/ButtonGrid/RedButton").gameObject;
            GameObject guildWarButton = panel.transform.Find("Right/ButtonGrid/GuildWarButton").gameObject;
			UIEventListener.Get(duplicateBoss).onClick -= OnDuplicateBossClick;
			UIEventListener.Get(taskButton).onClick -= OnTaskButtonClick;
            UIEventListener.Get(scoreRankBtn).onClick -= OnScoreClick;
            UIEventListener.Get(redButton).onClick -= OnRedClick;
            UIEventListener.Get(guildWarButton).onClick -= OnGuildWarClick;
        }

        static void OnRedClick(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.GuildRedPacketPanel);
        }

        /// <summary>
        /// The checks run in a fixed order. The level gate comes first, then match type -2, then
        /// the status. Only statuses other than 0, 1 and 5, or status 4 with a real match, open the
        /// war panel.
        /// </summary>
        static void OnGuildWarClick(GameObject go)
        {
            if(((GuildInfo)GuildManager.currentGuildInfo).level < HotProjectDefined.guildWarOpenLevel)
            {
                string tips = string.Format("公会等级{0}开放公会战", HotProjectDefined.guildWarOpenLevel);
                UIManager.ShowFloatTips(tips, 1.0f);
                return;
            }
            var status = GuildWarNewManager.GetStatus();
            if(GuildWarNewManager.currentMatchType == -2)
            {
                string tips = string.Format("需要报名期开始时，公会人数达到{0},公会等级达到{1}开放公会战", HotProjectDefined.guildWarOpenPeopleNum, HotProjectDefined.guildWarOpenLevel);
                UIManager.ShowFloatTips(tips, 1.0f);
            }
            else if(status == 0 || status == 1)
            {
                // The opening time shown is the start time plus three days, formatted as
                // year-month-day hour:minute.
                string tips = string.Format("当前公会战没有开放，开放时间：{0}", GuildWarNewManager.GetStartTime().AddDays(3).ToString("yyyy-MM-dd HH:mm"));
                UIManager.ShowFloatTips(tips, 1.0f);
            }
            else if(status == 5)
            {
                UIManager.ShowFloatTips("公会战已结束", 1.0f);
            }
            else if(status == 4)
            {
                // When status is 4, match type -1 and 0 each show a no-opponent tip. Any other
                // match type, for example 2, opens GuildWarNewPanel.
                if(GuildWarNewManager.currentMatchType == -1)
                {
                    UIManager.ShowFloatTips("您是幸运公会 没有匹配到对手", 1.0f);
                }
                else if(GuildWarNewManager.currentMatchType == 0)
                {
                    UIManager.ShowFloatTips("没有匹配到对手", 1.0f);
                }
                else
                {
                    UIManager.ShowModule(HotfixUIModuleName.GuildWarNewPanel);
                }
            }
            else
            {
                // Any status not handled above, for example 2 or 3, opens the war panel directly.
                UIManager.ShowModule(HotfixUIModuleName.GuildWarNewPanel);
            }   
        }

        static void OnDuplicateBossClick(GameObject go) {
			// Opens only while the panel is enabled and the GuildBoss function passes
			// LevelOpenVerify. The true argument is passed to that check.
			if (_panel != null && LevelOpenVerify.IsOpen(FuncFixedId.GuildBoss, true))
				UIManager.ShowModule("GuildDuplicateBossPanel");
		}

		static void OnTaskButtonClick(GameObject go) {
			UIManager.ShowModule("GuildTaskPanel");
		}
		static void OnScoreClick(GameObject go) {
            UIManager.ShowModule("GuildScoreRankNewPanel");
		}
	}

    [AutoInitAndRelease]
    [ReplaceType(typeof(Dalnoro.Module.GuildLogItem))]
    class HotGuildLogItem {
        /// <summary>
        /// Fully replaces the log entry's RefreshUI without calling the original. Names get a
        /// server area suffix, and the message is picked by log type.
        /// </summary>
        [ReplaceFunction]
        public static void RefreshUI(GuildLogItem source) {
            UILabel _nameLabel = source.GetPrivateField("_nameLabel") as UILabel;
            UILabel _timeLabel = source.GetPrivateField("_timeLabel") as UILabel;
            UILabel _messageLabel = source.GetPrivateField("_messageLabel") as UILabel;
            GuildLogInfo _info = source.Info;
            string _sourceName = _info.name;
            string serverId;
            // The actor name gets the area suffix only when ServerId parses as a uint. The same
            // rule applies to the target with TargetServerId.
            if (_info.passHotData.TryGetValue("ServerId", out serverId) && uint.TryParse(serverId, out var _sourceServerId))
            {
                _sourceName = _info.name + "·" + LoginManager.GetAreaShow(_sourceServerId);
            }
            _nameLabel.text = _sourceName;
            string _targetName = _info.targetName;
            string targetServerId;
            if (_info.passHotData.TryGetValue("TargetServerId", out targetServerId) && uint.TryParse(targetServerId, out var _targetServerId))
            {
                _targetName = _info.targetName + "·" + LoginManager.GetAreaShow(_targetServerId);
            }
            
            // Params is read for the scheduled exit and dissolution cases below. It stays null if
            // the key is missing.
            _info.passHotData.TryGetValue("Params", out var _params);
            _timeLabel.text = TimeUtil.GetTimeOffsetString(_info.date.ToServerLocalDateTime(), int.MaxValue, false, true);

            // No default case exists, so an unlisted log type leaves the message label with
            // whatever text it had before.
            switch(_info.type) {
                case GuildLogInfo.JOIN: {
                        _messageLabel.text = TextColorUtil.GetEmeraldGreen(LangDefined.GetText("加入了公会"));
                    }
                    break;
                case GuildLogInfo.EXIT: {
                        _messageLabel.text = TextColorUtil.GetRed(LangDefined.GetText("离开了公会"));
                    }
                    break;
                case GuildLogInfo.MEMBER_REMOVED: {
                        // For a removal, the row is headed by the removed member, and the acting
                        // member's name goes inside the message.
                        _nameLabel.text = _targetName;
                        _messageLabel.text = TextColorUtil.GetRed(LangDefined.GetText("被")) + _sourceName + TextColorUtil.GetRed(LangDefined.GetText("移除了公会"));
                    }
                    break;
                case GuildLogInfo.PROMOTED: {
                        _messageLabel.text = TextColorUtil.GetOrange(LangDefined.GetText("被提升为副会长"));
                    }
                    break;
                case GuildLogInfo.DEMOTED: {
                        _messageLabel.text = TextColorUtil.GetOrange(LangDefined.GetText("被降职为会员"));
                    }
                    break;
                case GuildLogInfo.PRESIDENT_TRANSFER: {
                        _messageLabel.text = TextColorUtil.GetOrange(LangDefined.GetText("转让会长给")) + _targetName;
                    }
                    break;
                case GuildLogInfo.PRESIDENT_AUTO_TRANSFER: {
                        _messageLabel.text = TextColorUtil.GetOrange(LangDefined.GetText("的公会会长被自动转让给")) + _targetName;
                    }
                    break;
                case GuildLogInfo.WAIT_EXIT: {
                        if(string.IsNullOrEmpty(_params)) {
                            _messageLabel.text = TextColorUtil.GetOrange(LangDefined.GetText("预约退出公会"));
                        }
                        else {
                            // A non-empty Params is read as a timestamp, converted to server local
                            // time and put into the message. An empty value gives the message
                            // without a time.
                            DateTime date = _params.ToLong().ToServerLocalDateTime();
                            _messageLabel.text = TextColorUtil.GetOrange(string.Format(LangDefined.GetText("预约将于{0}退出公会"), date.ToString()));
                        }
                    }
                    break;
                case GuildLogInfo.WAIT_DISSOLUTION: {
                        if(string.IsNullOrEmpty(_params)) {
                            _messageLabel.text = TextColorUtil.GetOrange(LangDefined.GetText("预约解散公会"));
                        }
                        else {
                            DateTime date = _params.ToLong().ToServerLocalDateTime();
                            _messageLabel.text = TextColorUtil.GetOrange(string.Format(LangDefined.GetText("预约将于{0}解散公会"), date.ToString()));
                        }
                    }
                    break;
                case GuildLogInfo.WAIT_CANCEL: {
                        _messageLabel.text = TextColorUtil.GetOrange(LangDefined.GetText("取消退出公会预约"));
                    }
                    break;
                case GuildLogInfo.WAIT_DISSOLUTION_FAIL: {
                        _messageLabel.text = TextColorUtil.GetOrange(LangDefined.GetText("预约解散公会失败"));
                    }
                    break;
            }
        }
    }

    [AutoInitAndRelease]
    [ReplaceType(typeof(Dalnoro.Module.GuildMainPanel))]
    class HotGuildMainPanel {
        static wxb.Hotfix __Hotfix_Init;

        /// <summary>
        /// The string names the field that holds the replaced Init, which is run first before the
        /// title is set.
        /// </summary>
        [ReplaceFunction("__Hotfix_Init")]
        static void Init(GuildMainPanel source, object obj = null, bool isResume = false) {
            __Hotfix_Init.Invoke(source, obj, isResume);

            bool isManager = false;
            // Only a boxed bool sets manager mode. Null or any other argument gives the member
            // title.
            if (obj is bool) isManager = (bool)obj;

            UILabel _titleLabel = source.transform.Find("TitleLabel").GetComponent<UILabel>();
            _titleLabel.text = LangDefined.GetText(isManager ? "公会管理" : "公会成员");
        }
    }

    [AutoInitAndRelease]
    [ReplaceType(typeof(Dalnoro.Module.GuildMemberGroup))]
    class HotGuildMemberGroup {
        static wxb.Hotfix __Hotfix_Awake;
        static wxb.Hotfix __Hotfix_OnDisable;
        /// <summary>
        /// Static, so the last request time is shared by every member group instance.
        /// </summary>
        public static long time_req;

        [ReplaceFunction]
        static void Awake(GuildMemberGroup source) {
            __Hotfix_Awake.Invoke(source);

            TabBar _tabContainer = source.GetPrivateField("_tabContainer") as TabBar;
            // Puts a notify tip of type 180 on the second tab, index 1, at offset 78, 26.
            source.CallPrivateMethod("ShowRedNotify", _tabContainer.items[1].target, 180, "NotifyRoundTip", 78, 26);
        }

        private void OnGuildUserCountChanged(GuildMemberGroup source, int num) {
            long _time_request = TimeManager.serverLocalTimestamp;
            // Requests the member list at most once per server-local timestamp value. For example,
            // two count changes with the same timestamp send one request.
            if (_time_request == time_req) return;
            time_req = _time_request;
            GuildManager.RequestGuildUserList();
        }

        [ReplaceFunction]
        static void OnDisable(GuildMemberGroup source) {
            __Hotfix_OnDisable.Invoke(source);
            // Builds a delegate for the group's private OnGuildUserCountChanged, which is then
            // removed from the GuildManager event.
            Action<int> OnGuildUserCountChanged = ClassPrivateTool.GetDelegate(typeof(Action<int>), "OnGuildUserCountChanged", source.GetType(), source) as Action<int>;
            GuildManager.OnGuildUserCountChanged -= OnGuildUserCountChanged;
            GuildManager.OnGuildUserCountChanged -= OnGuildUserCountChanged;
            GuildManager.OnGuildUserCountChanged -= OnGuildUserCountChanged;
        }
    }

    [AutoInitAndRelease]
    [ReplaceType(typeof(Dalnoro.Module.GuildInfoGroup))]
    class HotGuildInfoGroup {
        static wxb.Hotfix __Hotfix_Awake;

        [ReplaceFunction]
        static void Awake(GuildInfoGroup source) {
            __Hotfix_Awake.Invoke(source);

            GameObject _memberButton = source.GetPrivateField("_memberButton") as GameObject;
            // After the replaced Awake, a red point of type 180 is attached to the member button
            // at offset 20, 20.
            source.CallPrivateMethod("AddRedPoint", _memberButton, 180, 20, 20);
        }
    }
}
