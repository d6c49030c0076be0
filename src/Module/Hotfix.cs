/*
 * Builds top arena UI: a support record list, a user entry that totals fight power, and a player
 * profile with formation slots. The record panel keeps the champion groups that appear in the
 * arena handler's support records, sorts them newest first and feeds them to a looping scroll
 * view. The profile panel loads user info and requests one or three formations, depending on the
 * rank ratio for the player's score. If the three-formation request fails, it falls back to one.
 * Panels and items subscribe to formation and user events in OnEnable and unsubscribe in
 * OnDisable.
 */
using Qingame.Sproto;
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Arena;
using Dalnoro.App.Cache;
using Dalnoro.App.Fight;
using Dalnoro.App.Friends;
using Dalnoro.App.Loader;
using Dalnoro.App.Login;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Module;
using Dalnoro.Utils;
using GameObject = UnityEngine.GameObject;

namespace Dalnoro.Module
{
	#region Service/Handler
		
	#endregion
	
	#region TopArenaService/Hanlder
	
	#endregion
	#region HotfixManager
	
	#endregion

	#region Define

    #endregion

    #region Test

    #endregion

    #region GM

    #endregion

    #region GameHotFix

    #endregion

    #region UI
	
	/// <summary>
	/// Displays one champion entry: head icon, name, level, win or lose marker, a supported mark
	/// and a fight power that is the sum of three PVP formations. Awake must run before Init,
	/// because RefreshUI writes to the labels and objects that Awake looks up.
	/// </summary>
	internal class TopArenaSupportRecordUserInfoItem
	{
		GameObject win;
		GameObject lose;

		GameObject headIconGo;
		GameObject supported;
		UILabel nicknameLabel;
		UILabel lvLabel;
		UILabel fightPowerLabel;
		PlayerHeadIcon headIcon;
		TopArenaChampionInfo Info;
		Transform title;
		Transform _honorShow;
		/// <summary>
		/// Total shown in the fight power label. Each part comes from one fight way: power1 from
		/// PVP_JB, power2 from PVP_JJ and power3 from PVP_PVP. For example, 3000 + 2500 + 0 shows
		/// "3000" when the third formation is not known yet.
		/// </summary>
		int power => power1 + power2 + power3;
		int power1 = 0;
		int power2 = 0;
		int power3 = 0;
		public void Awake(Transform target)
		{
            win = target.Find("Win").gameObject;
            lose = target.Find("Lose").gameObject;
            headIconGo = target.Find("HeadIcon").gameObject;
            supported = target.Find("Supported").gameObject;
            nicknameLabel = target.Find("NicknameLabel").GetComponent<UILabel>();
            lvLabel = target.Find("LvLabel").GetComponent<UILabel>();
            fightPowerLabel = target.Find("FightPowerLabel").GetComponent<UILabel>();
            headIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(headIconGo);
			title = target.Find("TitleShowExtend");
            _honorShow = target.Find("HonorShowExtend");
        }

		public void Init(TopArenaChampionInfo info)
		{
			Info = info;
			RefreshUI();
		}
        /// <summary>
        /// Formation responses arrive asynchronously through these events, so the label can update
        /// after RefreshUI has already shown a partial sum. Each subscription must be matched by
        /// the unsubscription in OnDisable.
        /// </summary>
        public void OnEnable()
        {
			FightManager.formationHandler.OnDefenceInfoBack += FormationHandler_OnDefenceInfoBack;
            FightManager.formationHandler.OnRequestFormationMirror += OnRequestFormationMirror;
        }
        public void OnDisable()
        {
			FightManager.formationHandler.OnDefenceInfoBack -= FormationHandler_OnDefenceInfoBack;
            FightManager.formationHandler.OnRequestFormationMirror -= OnRequestFormationMirror;
        }

        /// <summary>
        /// Clears the cached powers and the visible fields, so that data from a previously shown
        /// entry does not leak into a reused item.
        /// </summary>
        private void SetDefualt()
		{
			power1 = 0;
			power2 = 0;
			power3 = 0;
			nicknameLabel.text = string.Empty;
			lvLabel.text = "1";
			fightPowerLabel.text = "0";
			supported.SetActive(false);
			win.SetActive(false);
			lose.SetActive(false);
		}
		/// <summary>
		/// Resets the fields first and stops early when Info is null, leaving the default labels in
		/// place. For the local player it requests formation mirrors, whose results reach
		/// OnRequestFormationMirror. For others it uses cached formations when the PVP_JB one
		/// exists, and otherwise asks the handler for all three, whose results reach
		/// FormationHandler_OnDefenceInfoBack.
		/// </summary>
		public void RefreshUI()
		{
			SetDefualt();
			if (Info == null) { return; }
			headIcon.Init(Info.HeadImgId, Info.HeadBorderId, Info.HeadPath, (byte)IconType.Icon);
			headIcon.SetSize(100, 100);
			nicknameLabel.text = Info.Nickname;
			lvLabel.text = Info.Level.ToString();
			// The result markers appear only once server time has reached the entry's Time. A
			// negative difference means the fight is still in the future, so neither Win nor Lose
			// is shown.
			bool canShowResult = (TimeManager.GetServerLocalDateTime() - Info.Time).TotalSeconds >= 0;
			win.SetActive(canShowResult && Info.IsWin);
			lose.SetActive(canShowResult && !Info.IsWin);
			bool isSupport = HotfixArenaManager.topArenaHandler.HasSupport(Info.FightGroup, out TopArenaSupportRecordInfo supportInfo);
			// The supported mark appears only when the support stored for this fight group names
			// this entry's user, not just when the group has any support.
			supported.SetActive(isSupport && supportInfo.UserId == Info.UserId);
			if (Info.UserId == UserManager.roleId)
			{
				HotFormationHandler.RequestFormationMirror(Info.UserId, fightWayList);
			}
			else
			{
				// The cached PVP_JB formation acts as the signal that this user's formations are
				// already loaded. The JJ and PVP parts are read only inside this branch, and they
				// count as 0 for robot user ids.
				if (HotfixArenaManager.topArenaHandler.HasFormatin(Info.UserId, FightWay.PVP_JB, out ArenaDefenceInfo info))
				{
					power1 = (int)info.fightPower;
					if (HotfixArenaManager.topArenaHandler.HasFormatin(Info.UserId, FightWay.PVP_JJ, out info))
					{
						power2 = ProjectSetting.IsRobot(Info.UserId) ? 0 : (int)info.fightPower;
					}
					if (HotfixArenaManager.topArenaHandler.HasFormatin(Info.UserId, FightWay.PVP_PVP, out info))
					{
						power3 = ProjectSetting.IsRobot(Info.UserId) ? 0 : (int)info.fightPower;
					}
				}
				else
				{
					HotfixArenaManager.topArenaHandler.ReqFormation(Info.UserId, fightWayList.ToArray());
				}
			}
			fightPowerLabel.text = power.ToString();
            UIUtil.AddTitle(title, Info.titleId, false, (byte)IconType.Title);
            HotfixUIUtil.AddHonor(_honorShow, Info.honorId, false, 2);
		}

		/// <summary>
		/// Handles a single defence formation response. It ignores other users and writes only the
		/// component that matches the fight way, then rewrites the label with the new sum.
		/// </summary>
		private void FormationHandler_OnDefenceInfoBack(ArenaDefenceInfo info)
		{
			if (info.userId == Info.UserId)
			{
				if (info.fightWayType == FightWay.PVP_JB)
				{
					power1 = (int)info.fightPower;
				}
				else if (info.fightWayType == FightWay.PVP_JJ)
				{
					power2 = (int)info.fightPower;
				}
				else if (info.fightWayType == FightWay.PVP_PVP)
				{
					power3 = (int)info.fightPower;
				}
				fightPowerLabel.text = power.ToString();
			}
		}
		/// <summary>
		/// Handles the mirror list requested for the local player. Entries for other users, or for
		/// fight ways other than the three PVP ones, are skipped. An empty or null list leaves the
		/// label untouched.
		/// </summary>
		private void OnRequestFormationMirror(List<FightMirrorInfo> mirrorInfos)
		{
			if (mirrorInfos == null || mirrorInfos.Count == 0)
			{
				return;
			}
            for (int i = 0; i < mirrorInfos.Count; i++)
            {
                if (mirrorInfos[i].userId == Info.UserId)
                {
                    if (mirrorInfos[i].formationType == FightWay.PVP_JB)
                    {
                        power1 = GetFightPower(mirrorInfos[i]);
                    }
                    else if (mirrorInfos[i].formationType == FightWay.PVP_JJ)
                    {
                        power2 = GetFightPower(mirrorInfos[i]);
                    }
                    else if (mirrorInfos[i].formationType == FightWay.PVP_PVP)
                    {
                        power3 = GetFightPower(mirrorInfos[i]);
                    }
                }
            }
            fightPowerLabel.text = power.ToString();
        }

        /// <summary>
        /// Prefers the precomputed total stored under "MirrorAllFight" on the first hero, when it
        /// is present and non-zero. Otherwise it sums the heroes' fightPower and adds the first
        /// pet's power, parsed from the "PetList" string. For example, heroes of 1000 and 2000 with
        /// a pet of 500 give 3500. An empty hero list yields 0.
        /// </summary>
        private int GetFightPower(FightMirrorInfo mirror)
        {
            if (mirror == null)
            {
                return 0;
            }
            if (mirror.heroList.Count > 0 && mirror.heroList[0].passHotData.ContainsKey("MirrorAllFight")) {
                int fightPower = mirror.heroList[0].passHotData["MirrorAllFight"].ToInt32();
                if (fightPower!=0) {
                    return fightPower;
                }
            }
            List<HeroInfo> fightHeroList = new List<HeroInfo>();
            for (int k = 0; k < mirror.heroList.Count; k++)
            {
                fightHeroList.Add(mirror.heroList[k].info);
            }
            var heroPower = GetHeroFightPwer(fightHeroList);
            int fightPowerPet = 0;
            if (mirror.heroList.Count > 0 && mirror.heroList[0].passHotData.ContainsKey("PetList")) {
                string petList = mirror.heroList[0].passHotData["PetList"];
                if (!string.IsNullOrEmpty(petList))
                {
                    List<PetMirrorInfo> petMirrorInfos = HotFormationHandler.GetPetMirrorInfo(petList);
                    if (petMirrorInfos != null && petMirrorInfos!=null && petMirrorInfos.Count>0)
                    {
                        fightPowerPet = petMirrorInfos[0].fightPower;
                    }
                }
            }
            return heroPower + fightPowerPet;
        }
        private int GetHeroFightPwer(List<HeroInfo> infos)
        {
            int power = 0;
            for (int i = 0; i < infos.Count; i++)
            {
                power = power + infos[i].fightPower;
            }
            return power;
        }
        /// <summary>
        /// Fight ways requested for a single entry. The list is passed both to the mirror request
        /// and, as an array, to ReqFormation.
        /// </summary>
        List<int> fightWayList = new List<int>()
        {
            FightWay.PVP_JB,
            FightWay.PVP_JJ,
            FightWay.PVP_PVP,
        };
	}

	/// <summary>
	/// Lists the local player's supported matches in a looping scroll view. Each row is built by
	/// the hotfix item named TopArenaSupportRecordItem from the "Info" entry of its data
	/// dictionary.
	/// </summary>
	internal class TopArenaSupportRecordPanel:IGameHotFixPanelInterface
	{
		GameObject noSupported;
		HotfixCurrencyLoopScrollView sv;

        public override void Awake()
        {
            noSupported = transform.Find("NoSupported").gameObject;
			GameObject go=transform.GetComponent<Dalnoro.Mount.PrefabMount>().GetGameObject("RecordItem");
			// The scroll view builds its rows from this template. The hotfix name tells each row
			// which hotfix item class drives it.
			go.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = nameof(TopArenaSupportRecordItem);
			sv = transform.Find("Scroll View").AddComponent<HotfixCurrencyLoopScrollView>();
			sv.ConfigScrollView(go, ArrangeDirection.Vertical, 200, 138, 0,1);
			// Tapping outside the panel does not close it.
			maskClickClose = false;
        }
        public override void Init(object obj = null, bool isResume = false)
        {
			var dataList = HotfixArenaManager.topArenaHandler.supportRecordInfos;
			// Without any support records, the placeholder is shown and the scroll view is
			// initialised with no data, which clears rows left from an earlier opening.
			if (dataList == null || dataList.Count == 0) {
				noSupported.SetActive(true);
				sv.Init(null, -1);
				return;
			}
            noSupported.SetActive(false);
			// Champion details are grouped into fight groups. Only groups that have a support
			// record are kept, then they are ordered before being wrapped for the scroll view.
			var group = TopArenaUtil.GetGroup(HotfixArenaManager.topArenaHandler.GetChampDetailInfoList());
			FilterAndSort(ref group, dataList);
			List<HotfixCurrencyLoopBaseInfo> infos = new List<HotfixCurrencyLoopBaseInfo>();
			for (int i = 0; i < group.Count; i++)
			{
				HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
				info.hotfixExtendedDict = new Dictionary<string, object>();
				info.hotfixExtendedDict["Info"] = group[i];
				infos.Add(info);
			}
			sv.Init(infos, -1);
        }

        /// <summary>
        /// The group list is passed by ref because FindAll returns a new list, which replaces the
        /// caller's reference. Sorting is newest group Time first. Ties fall back to the matching
        /// support record Time, also newest first; if a group has several records, the last one in
        /// the list wins.
        /// </summary>
        private void FilterAndSort(ref List<TopArenaChampionGroupInfo> group, List<TopArenaSupportRecordInfo> list)
		{
			group = group.FindAll((TopArenaChampionGroupInfo info) =>
			{
				for (int i = 0; i < list.Count; i++)
				{
					if (list[i].FightGroup == info.FightGroup)
					{
						return true;
					}
				}
				return false;
			});
			group.Sort((TopArenaChampionGroupInfo a, TopArenaChampionGroupInfo b) =>
			{
				if (a.Time == b.Time)
				{
					DateTime timeA = DateTime.MinValue;
					DateTime timeB = DateTime.MinValue;
					for (int i = 0; i < list.Count; i++)
					{
						if (list[i].FightGroup == a.FightGroup)
						{
							timeA = list[i].Time;
						}
						if (list[i].FightGroup == b.FightGroup)
						{
							timeB = list[i].Time;
						}
					}
					// The difference is truncated to whole seconds. Times less than one second
					// apart compare as equal, and their relative order is left to List.Sort.
					return (int)(timeB - timeA).TotalSeconds;
				}
				// A positive value puts a after b. For example, b at 10:00:05 and a at 10:00:00
				// give 5, so the later group comes first.
				return (int)(b.Time - a.Time).TotalSeconds;
			});
		}
        public override void OnClose(GameObject button = null)
        {
            
        }

        public override void OnDestory()
        {
            
        }

       

        public override void OnDisable()
        {
           
        }

        public override void OnEnable()
        {
           
        }

        public override void Start()
        {
            
        }
    }

    /// <summary>
    /// Player profile popup. It shows id, guild, name with server, title, honor and an add-friend
    /// button, plus up to three formation slots filled from defence formation responses.
    /// </summary>
    public class TopArenaUserInfoPanel : IGameHotFixPanelInterface
    {
        //id
        UILabel _idLabel;
        //公会名
        UILabel _guildNameLabel;
        //昵称
        UILabel _nameLabel;
        //添加按钮
        GameObject _addButton;
        UIWidget _top;

        UIWidget _bottom;
        UIScrollView sv;
        UIGrid _grid;
		
		UIWidget _bg;
		/// <summary>
		/// Background height as authored in the prefab. It is the base that RefreshLinrup grows by
		/// one grid cell per extra shown slot.
		/// </summary>
		int _bgHeight;

        PlayerHeadIcon _head;//头像
        UserInfo _userInfo;

        Transform title;
        Transform _honorShow;
		List<TopArenaUserInfoPanelFomationItem> formationList = new List<TopArenaUserInfoPanelFomationItem>();
		int[] fightWayArr = new int[] { FightWay.PVP_JB, FightWay.PVP_JJ, FightWay.PVP_PVP };
		/// <summary>
		/// Fight way used when only one formation is requested or shown, for both robots and
		/// single-team players.
		/// </summary>
		int fightWayOne = FightWay.SHOW_FORMATION;
        UInt32 _userId;//玩家id
        UInt32 _score;//积分
		/// <summary>
		/// Records which request is in flight: 0 means none, 1 means the single SHOW_FORMATION
		/// request and 3 means the three PVP requests. OnDefenceInfoBack and
		/// OnPvpDefenceInfoBackError use it to decide which responses apply.
		/// </summary>
		uint reqFormation = 0;

        public override void Awake()
        {
            maskClickClose = true;

            _top = transform.Find("Top").GetComponent<UIWidget>();
            _idLabel = _top.transform.Find("IDLabel/Label").GetComponent<UILabel>();
            _guildNameLabel = _top.transform.Find("GuildNameLabel").GetComponent<UILabel>();
            _nameLabel = _top.transform.Find("NameLabel").GetComponent<UILabel>();
            _addButton = _top.transform.Find("AddButton").gameObject;
            title = _top.transform.Find("TitleShowExtend");
            _honorShow = _top.transform.Find("HonorShowExtend");
           _head = AssetManager.AddUIComponent<PlayerHeadIcon>(_top.transform.Find("Icon").gameObject);

            _bottom = transform.Find("Bottom").GetComponent<UIWidget>();
            sv = _bottom.transform.Find("Scroll View").GetComponent<UIScrollView>();
            _grid = sv.transform.Find("Grid").GetComponent<UIGrid>();
			_bg = transform.Find("Bg").GetComponent<UIWidget>();
			_bgHeight = _bg.height;
            Transform parent = _grid.transform;
			// The grid must have at least three children. Each becomes a formation item, in the
			// same order as fightWayArr.
			for (int i = 0; i < 3; i++)
			{
				HotfixItem item =  parent.GetChild(i).AddComponent<HotfixItem>();
				item.hotfixName = nameof(TopArenaUserInfoPanelFomationItem);
				item.InitAwake();
				formationList.Add(item.panel as TopArenaUserInfoPanelFomationItem);
			}
        }

        /// <summary>
        /// Expects obj as object[] { userId, score }. Any other argument leaves the previous
        /// _userId and _score in place. All slots are first reset to the locked state. Robots take
        /// their info from the robot table, while real players are looked up or requested, and
        /// their team count is chosen from the score's rank ratio.
        /// </summary>
        public override void Init(object obj, bool isResume)
        {
			reqFormation = 0;
            if (obj is object[])
            {
                object[] p = obj as object[];
                if (p.Length == 2)
                {
                    _userId = Convert.ToUInt32(p[0]);
                    _score = Convert.ToUInt32(p[1]);
                }
            }
			for (int i = 0; i < formationList.Count; i++)
			{
				formationList[i].Init(null, i);
			}
            if (_userId != 0)
            {
                if (ProjectSetting.IsRobot(_userId))
                {
                    _userInfo = TopArenaDefined.GetInstance().GetUserInfoFromRobot(_userId);
                    RefreshUserInfo();
                    //阵容
                    if (HotfixArenaManager.topArenaHandler.TryGetOpponentDefenseInfo(_userId, out ArenaDefenceInfo info,false, fightWayOne))
                    {
						for (int i = 0; i < formationList.Count; i++)
						{
							if (i == 0)
							{
								formationList[0].Init(info, i);
							}
							else
							{
								formationList[2].Init(null, i);
							}
						}
                        _grid.Reposition();
                        sv.ResetPosition();
                    }
                }
                else
                {
                    _userInfo = UserManager.GetUserInfo(_userId);
                    if (_userInfo != null)
                    {
                        RefreshUserInfo();
                    }
                    else
                    {
                        UserManager.RequestUserInfo(_userId, false);
                    }
					
					// Only teamNum values of 1 and 3 trigger a request. Any other value leaves
					// every slot locked.
					var ratio = TopArenaDefined.GetInstance().GetRankRatioDefByScoreAndRank(_score);
					if (ratio.teamNum == 1)
					{
						ReqFomationOne();
					}
					else if (ratio.teamNum == 3)
					{
						ReqFomationThree();
					}
				}
			}
        }
        /// <summary>
        /// Does nothing until user info is available; OnUserInfoResult calls it again when the
        /// request returns. The server id is read from passHotData, and the name gets the server
        /// name in parentheses only when that name is non-empty.
        /// </summary>
        private void RefreshUserInfo()
        {
            if (_userInfo == null)
            {
                return;
            }
            _head.Init(_userInfo.headId, _userInfo.headBorderId, _userInfo.headPath, (byte)IconType.Icon);
            _head.SetSize(80, 80);
            _idLabel.text = _userInfo.userId.ToString();
            _head.levelLabel = _userInfo.level.ToString();
            _guildNameLabel.text = _userInfo.guildName;
            bool isCurrentServer = false;
            uint server=0;
            if (_userInfo.passHotData.TryGetValue("ServerId", out string ser))
            {
                server = ser.ToUInt32();
            }
            var groupDef = TopArenaDefined.GetInstance().GetServerGroupDefByServer(UserManager.serverId);
            string serverName = LoginManager.GetServerName((uint)server);
            _nameLabel.text = _userInfo.nickName + (string.IsNullOrEmpty(serverName) ? string.Empty : "(" + LoginManager.GetServerName((uint)server) + ")");
            if (groupDef!=null)
            {
                // The player counts as being on the current server when their server id appears in
                // the server group that contains the local player's server.
                for (int i = 0; i < groupDef.servers.Length; i++)
                {
                    if (groupDef.servers[i]== server)
                    {
                        isCurrentServer = true;
                        break;
                    }
                }
            }
            // No add button is shown for the local player, for robots, or for players outside the
            // local server group. Otherwise it is shown only when they are not already a friend.
            if (_userInfo.userId == UserManager.roleId || ProjectSetting.IsRobot(_userInfo.userId) || !isCurrentServer)
            {
                _addButton.SetActive(false);
            }
            else
            {
                bool isExist = FriendsManager.IsExist(_userInfo.userId);
                _addButton.SetActive(!isExist);
            }
            _userInfo.passHotData.TryGetValue("TitleId", out string titleIdStr);
            uint titleId = titleIdStr.ToUInt32();
            UIUtil.AddTitle(title, titleId, false, (byte)IconType.Title);
            _userInfo.passHotData.TryGetValue("HonorId", out string honorIdStr);
            uint honorId = honorIdStr.ToUInt32();
            HotfixUIUtil.AddHonor(_honorShow, honorId, false, 2);
        }

		/// <summary>
		/// Shows the first count slots and resizes the background from the base height. For
		/// example, count 3 with a cell height of 150 and a base of 400 gives 700. A count of 1
		/// keeps the base height. The top and bottom anchors are then refreshed to follow the new
		/// background.
		/// </summary>
		private void RefreshLinrup(int count)
		{
			for (int i = 0; i < formationList.Count; i++)
			{
				if (i < count)
				{
					formationList[i].gameObject.SetActive(true);
				}
				else
				{
					formationList[i].gameObject.SetActive(false);
				}
			}
			_bg.height =(int)((count-1) * _grid.cellHeight + _bgHeight);
			_top.ResetAndUpdateAnchors();
			_bottom.ResetAndUpdateAnchors();
		}
		private void OnAddFriendClick(GameObject go)
        {
            if (_userInfo != null)
            {
                FriendsManager.ReqAddFriends(_userInfo.userId, true);
            }
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_addButton).onClick += OnAddFriendClick;
            UserManager.OnUserInfoResult += OnUserInfoResult;
            FightManager.formationHandler.OnDefenceInfoBack += OnDefenceInfoBack;
            FightManager.formationHandler.OnPvpDefenceInfoBackError += OnPvpDefenceInfoBackError;
        }
		public override void OnDisable()
        {
            UIEventListener.Get(_addButton).onClick -= OnAddFriendClick;
            UserManager.OnUserInfoResult -= OnUserInfoResult;
            FightManager.formationHandler.OnDefenceInfoBack -= OnDefenceInfoBack;
            FightManager.formationHandler.OnPvpDefenceInfoBackError -= OnPvpDefenceInfoBackError;
        }

        public override void OnClose(GameObject button = null)
        {
            UIManager.HideModule(HotfixUIModuleName.TopArenaUserInfoPanel);
        }

        public override void Start()
        {
            
        }

        public override void OnDestory()
        {
            
        }

		/// <summary>
		/// In mode 1, only the SHOW_FORMATION response for this user fills slot 0 and clears the
		/// others. In mode 3, each response fills the slot whose index matches its fight way in
		/// fightWayArr.
		/// </summary>
		private void OnDefenceInfoBack(ArenaDefenceInfo info)
		{
			if (reqFormation == 1 && info.userId == _userId && info.fightWayType == fightWayOne)
			{
				for (int i = 0; i < formationList.Count; i++)
				{
					if (i == 0)
					{
						formationList[i].Init(info, i);
					}
					else
					{
						formationList[i].Init(null, i);
					}
				}
			}
			else if (reqFormation == 3 && info.userId == _userId)
			{
				for (int i = 0; i < fightWayArr.Length; i++)
				{
					if (info.fightWayType == fightWayArr[i])
					{
						formationList[i].Init(info, i);
					}
				}
			}
		}
		/// <summary>
		/// If the three-formation request fails for this user, it falls back to requesting the
		/// single formation.
		/// </summary>
		private void OnPvpDefenceInfoBackError(UInt32 userid)
        {
			if (reqFormation == 3 && userid == _userId)
			{
				ReqFomationOne();
            }
        }

        private void OnUserInfoResult(UserInfo userInfo)
        {
            _userInfo = userInfo;
            RefreshUserInfo();
        }
		/// <summary>
		/// reqFormation is set before the request is sent, so that the response handlers accept the
		/// matching replies.
		/// </summary>
		private void ReqFomationOne()
		{
			reqFormation = 1;
			HotfixArenaManager.topArenaHandler.ReqFormation(_userId, new int[] { fightWayOne });
        }
		private void ReqFomationThree()
		{
			reqFormation = 3;
            HotfixArenaManager.topArenaHandler.ReqFormation(_userId, fightWayArr);
        }
    }

	/// <summary>
	/// One formation slot. It holds a hero icon per child of "Heros", a pet icon, and lock and hide
	/// overlays. lockList has one entry per hero slot plus one for the pet. thirdHideList holds
	/// only the slots that have a "Hide" child.
	/// </summary>
	internal class TopArenaUserInfoPanelFomationItem : IGameHotFixItemInterface
	{
		ListCache<CommonIcon> heroIconList = new ListCache<CommonIcon>(null);
		List<GameObject> thirdHideList = new List<GameObject>();
		List<GameObject> lockList = new List<GameObject>();
		TopArenaChampFormationPetItem petIcon;
		UILabel fightPowerLabel;
		int index;
        public override void Awake()
        {
			Transform parent = transform.Find("Heros");
			for (int i = 0; i < parent.childCount; i++)
			{
				Transform heroSlot = parent.GetChild(i);
				CommonIcon commonIcon = GameObjectPoolManager.iconCache.AddComponent(heroSlot.gameObject);
				heroIconList.Add(commonIcon);
                lockList.Add(heroSlot.Find("Lock").gameObject);
				if (heroSlot.Find("Hide") != null)
                {
                    thirdHideList.Add(heroSlot.Find("Hide").gameObject);
                }
            }
			HotfixItem item = transform.Find("Pet/PetChampFormationItem").AddComponent<HotfixItem>();
            item.hotfixName = nameof(TopArenaChampFormationPetItem);
			item. InitAwake();
            petIcon = item.panel as TopArenaChampFormationPetItem;
            lockList.Add(transform.Find("Pet/Lock").gameObject);
            if (transform.Find("Pet/Hide") != null)
            {
                thirdHideList.Add(transform.Find("Pet/Hide").gameObject);
            }
            fightPowerLabel = transform.Find("FightPower").GetComponent<UILabel>();
        }

		/// <summary>
		/// With no data the slot shows the lock. With data at index 2 it shows the hide overlay and
		/// keeps the formation empty. Otherwise it shows the formation. SetList runs first so that
		/// every icon entry is present before it is used.
		/// </summary>
		public void Init(ArenaDefenceInfo mirror, int i)
        {
			  SetList();
			  index = i;
                if (mirror == null)
		        {
			    	 ShowLock(true);
			    	 ShowHide(false);
			    	 SetFormation(null);
			    }
                else
                {
			    	if (index == 2)
			    	{
			    		ShowHide(true);
						ShowLock(false);
						SetFormation(null);
				     }
			    	else
			    	{
						 ShowHide(false);
			    		 ShowLock(false);
			    		 SetFormation(mirror);
			        }
		        }
        }
        /// <summary>
        /// Recreates icon components for any null entries in the cache list, using the child at the
        /// same index under "Heros".
        /// </summary>
        public void SetList()
        {
            Transform parent = transform.Find("Heros");
			List<CommonIcon> cachelist = heroIconList.GetList();
			for (int i = 0; i < cachelist.Count; i++)
			{
			    if (cachelist[i] == null)
                {
                    Transform trans = parent.GetChild(i);
                    if (trans!=null)
                    {
						cachelist[i] = GameObjectPoolManager.iconCache.AddComponent(trans.gameObject);
                    }
                }
            }
        }
		public override void OnDestory()
        {
            
        }

        public override void OnDisable()
        {
			// Hands the hero icon cache its disable step whenever the slot is disabled.
			heroIconList.OnDisable();
		}

        public override void OnEnable()
        {
            
        }

        public override void Start()
        {
           
        }
		void ShowLock(bool show)
        {
			for (int i = 0; i < lockList.Count; i++)
			{
				lockList[i].SetActive(show);
			}
		}
        void ShowHide(bool show)
        {
			for (int i = 0; i < thirdHideList.Count; i++)
			{
				thirdHideList[i].SetActive(show);
			}
		}
        /// <summary>
        /// Hides every hero icon and resets the pet and the power to "0". It returns there for
        /// null. Otherwise it fills the icons through TopArenaUtil: robots use the robot hero
        /// setup, while other players also get their first pet from emptyHotObject["PetList"].
        /// </summary>
        void SetFormation(ArenaDefenceInfo info)
        {
            for (int i = 0; i < heroIconList.Count; i++)
            {
                heroIconList[i].gameObject.SetActive(info != null);
                petIcon.gameObject.SetActive(info != null);
            }
            List<HeroInfo> heroList = new List<HeroInfo>();
            petIcon.Init(null);
			fightPowerLabel.text = "0";
            for (int i = 0; i < heroIconList.Count; i++)
            {
                heroIconList[i].gameObject.SetActive(false);
            }
            if (info == null)
            {
                return;
            }
            for (int i = 0; i < info.heros.Count; i++)
            {
                heroList.Add(info.heros[i]);
            }
            if (ProjectSetting.IsRobot(info.userId))
            {
                TopArenaUtil.SetRobotHeroList(heroList, heroIconList);
            }
            else
            {
                if (info.heros.Count > 0 && info.emptyHotObject != null && info.emptyHotObject.ContainsKey("PetList"))
                {
                    // The pet is taken only when the "PetList" value is actually a
                    // List<PetNewInfo> with at least one entry. Any other value leaves the pet
                    // icon cleared.
                    List<PetNewInfo> petList = info.emptyHotObject["PetList"] as List<PetNewInfo>;
                    if (petList != null && petList.Count > 0)
                    {
                        petIcon.Init(petList[0]);
                    }
                }
                TopArenaUtil.SetHeroList(heroList, heroIconList);
            }
			fightPowerLabel.text = info.fightPower.ToString();
		}
    }
    #endregion

    #region FormationMirrors
    #endregion
}
