/*
 * Shows another player's champion arena profile: a header with head icon, id, guild, name with
 * server, and an add-friend button, plus a grid of three defence formation rows. Init clears every
 * row, fills the header, then starts a chain of defence-info requests that walks fightWayList one
 * entry at a time. Each request is answered through the formation handler events hooked in
 * OnEnable, and each answer advances _index and sends the next request. _index, _fightWayType and
 * _userInfo are shared across that chain, and the panel sits at a z offset of 36045 until the
 * chain passes the last fight way.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Arena;
using Dalnoro.App.Cache;
using Dalnoro.App.Fight;
using Dalnoro.App.Friends;
using Dalnoro.App.Loader;
using Dalnoro.App.Login;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Module;

namespace Dalnoro.Module
{
	class ChampionArenaUserInfoPanel : IGameHotFixPanelInterface
	{
		private UILabel _idLabel;
		private UILabel _guildNameLabel;
		private UILabel _nameLabel;
		private GameObject _addButton;
		private UIWidget _top;
		private UIWidget _bottom;
		private UIScrollView sv;
		private UIGrid _grid;
		private UIWidget _bg;
		private int _bgHeight;
		private PlayerHeadIcon _head;
		private UserInfo _userInfo;
		private uint _userId;
		private List<ChampionArenaUserInfoPanelFomationItem> formationList = new List<ChampionArenaUserInfoPanelFomationItem>();

		private uint _score;
		private int _index;
		private int _fightWayType;
		/// <summary>
		/// Fight-way types requested in order; the reply for position i fills formation row i.
		/// </summary>
		private List<int> fightWayList = new List<int>(){ 23, 24, 25 };
		public override void Awake()
		{
			maskClickClose = true;
			_top = transform.Find("Top").GetComponent<UIWidget>();
			_idLabel = _top.transform.Find("IDLabel/Label").GetComponent<UILabel>();
			_guildNameLabel = _top.transform.Find("GuildNameLabel").GetComponent<UILabel>();
			_nameLabel = _top.transform.Find("NameLabel").GetComponent<UILabel>();
			_addButton = _top.transform.Find("AddButton").gameObject;
			_head = AssetManager.AddUIComponent<PlayerHeadIcon>(_top.transform.Find("Icon").gameObject);

			_bottom = transform.Find("Bottom").GetComponent<UIWidget>();
			sv = _bottom.transform.Find("Scroll View").GetComponent<UIScrollView>();
			_grid = sv.transform.Find("Grid").GetComponent<UIGrid>();
			_bg = transform.Find("Bg").GetComponent<UIWidget>();
			// The height set in the prefab is kept as the background height for a single row.
			_bgHeight = _bg.height;

			Transform parent = _grid.transform;
			// Wraps the first three grid children as formation rows, so formationList order
			// matches both child order and fightWayList order.
			for (int i = 0; i < 3; i++)
			{
				HotfixItem hot = parent.GetChild(i).AddComponent<HotfixItem>();
				hot.hotfixName = typeof(ChampionArenaUserInfoPanelFomationItem).Name;
				hot.InitAwake();
				formationList.Add(hot.panel as ChampionArenaUserInfoPanelFomationItem);
			}
		}

		public override void Init(object obj, bool isResume)
		{
			// The panel is moved to z 36045 while loading; GetFomationInfo puts it back at 0 once
			// every fight way is handled.
			transform.localPosition = new Vector3(0, 0, 36045);
			// Restarts the request chain at the first fight way.
			_index = 0;
			// Any other argument leaves _userInfo and _userId as a previous Init set them.
			if (obj is UserInfo)
			{
				_userInfo = obj as UserInfo; 
				_userId = _userInfo.userId;
			}

			for (int i = 0; i < formationList.Count; i++)
			{
				// Resets every row before any reply arrives; the item's Init always shows row 2 as
				// locked.
				formationList[i].Init(null, i);
			}

			// With _userId 0 nothing is requested, so the panel stays at z 36045.
			if (_userId != 0)
			{
				RefreshUserInfo();
				RefreshFomation();
				_grid.Reposition();
				sv.ResetPosition();
			}
		}

		private void RefreshUserInfo()
		{
			if (_userInfo == null)
			{
				return;
			}

			_head.Init(_userInfo.headId, _userInfo.headBorderId, _userInfo.headPath, (byte)1);
			_head.SetSize(80, 80);
			_idLabel.text = _userInfo.userId.ToString();
			_head.levelLabel = _userInfo.level.ToString();
			_guildNameLabel.text = _userInfo.guildName;

			uint serverId = 0;
			bool isSmaeServer = false;
			string value;
			// A missing "ServerId" entry leaves serverId at 0.
			if (_userInfo.passHotData.TryGetValue("ServerId", out value))
			{
				serverId = value.ToUInt32();
			}
			// def is the server group that holds the local player's server; the viewed user counts
			// as same-group only if their serverId is listed in it.
			var def = TopArenaDefined.GetInstance().GetServerGroupDefByServer(UserManager.serverId);
			var serverName = LoginManager.GetServerName(serverId);
			_nameLabel.text = _userInfo.nickName + ((string.IsNullOrEmpty(serverName) == true) ? string.Empty : ("(" + LoginManager.GetServerName(serverId) + ")"));
			if (def != null)
			{
				for (int i = 0; i < def.servers.Length; i++)
				{
					if (def.servers[i] == serverId)
					{
						isSmaeServer = true;
						break;
					}
				}
			}

			// The button is hidden for the local player, robots and users outside the group;
			// otherwise it shows only when the user is not already a friend.
			if (_userInfo.userId == UserManager.roleId || ProjectSetting.IsRobot(_userInfo.userId) || isSmaeServer == false)
			{
				_addButton.SetActive(false);
			}
			else
			{
				var isExist = FriendsManager.IsExist(_userInfo.userId);
				_addButton.SetActive(!isExist);
			}
		}

		/// <summary>
		/// Shows the first count rows and grows the background by one cell per extra row, e.g.
		/// count 3, cellHeight 100, base 400 gives 600, then re-anchors top and bottom to the new
		/// size.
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

			_bg.height = (int)(((count - 1) * _grid.cellHeight) + _bgHeight);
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
			// These handlers drive the request chain; OnDisable removes the same three.
			UIEventListener.Get(_addButton).onClick += OnAddFriendClick;
			FightManager.formationHandler.OnDefenceInfoBack += GetFriendFightHeroInfoSuccess;
			FightManager.formationHandler.OnPvpDefenceInfoBackError += GetFriendFightHeroInfoError;

		}

		public override void OnDisable()
		{
			UIEventListener.Get(_addButton).onClick -= OnAddFriendClick;
			FightManager.formationHandler.OnDefenceInfoBack -= GetFriendFightHeroInfoSuccess;
			FightManager.formationHandler.OnPvpDefenceInfoBackError -= GetFriendFightHeroInfoError;


		}

		public override void OnClose(GameObject button = null)
		{
			UIManager.HideModule(HotfixUIModuleName.TopArenaUserInfoPanel, true);
		}

		public override void Start()
		{

		}

		public override void OnDestory()
		{

		}

		private void RefreshFomation()
		{
			GetFomationInfo();
		}

		/// <summary>
		/// Handles one fight way per call: it sends the request and returns, and a reply callback
		/// then bumps _index and calls back in.
		/// </summary>
		public void GetFomationInfo()
		{
			if (_index < fightWayList.Count)
			{
				_fightWayType = fightWayList[_index];
				if (_fightWayType != 0)
				{
				// Error 1702 is ignored by the socket only while a request is pending; both reply
				// handlers remove it.
				SocketConnection.AddIgnoreError(1702);
				FightManager.formationHandler.RequestOpponentDefenseInfo(_userInfo.userId, string.Empty, _fightWayType);
					return;
                }

				// A fight way of 0 skips the request, clears its row and moves straight on.
				formationList[_index].Init(null, _index);
				_index++;
				GetFomationInfo();
				return;
			}

			transform.localPosition = new Vector3(0, 0, 0);
		}


		/// <summary>
		/// An error leaves the row as Init cleared it and moves on to the next fight way.
		/// </summary>
		private void GetFriendFightHeroInfoError(uint obj)
		{
			SocketConnection.RemoveIgnoreError(1702);
			_index++;
			GetFomationInfo();
		}

		private void GetFriendFightHeroInfoSuccess(ArenaDefenceInfo obj)
		{
			SocketConnection.RemoveIgnoreError(1702);
			// A reply for another fight way or user does not fill a row or advance the chain,
			// though the ignore entry is already removed.
			if (obj.fightWayType == _fightWayType && obj.userId == _userInfo.userId)
			{
				formationList[_index].Init(obj, _index);
				_index++;
				GetFomationInfo();
			}
		}

	}
}
