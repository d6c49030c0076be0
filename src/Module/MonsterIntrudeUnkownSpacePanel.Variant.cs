/*
 * Drives a panel of monster doors, one per entry in the self info held by MonsterIntrudeManager,
 * with the user's door first. Init asks the server for fresh data at most once per 300 seconds and
 * draws cached data at once. The manager events hooked in OnEnable make RefreshMonsterList rebuild
 * the id list, the door group and the side list. A drag moves a fractional door position that
 * ShowDoors renders, and UpdateDrag then eases it onto a whole index each frame. Role and monster
 * details, the fight count and the countdowns follow showRoleId.
 */
using System.Collections.Generic;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.Fight;
using Dalnoro.App.Friends;
using Dalnoro.App.Loader;
using Dalnoro.App.MonsterIntrude;
using Dalnoro.App.Res;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.FWUtil;
using Dalnoro.Hotfix;
namespace Dalnoro.Module
{ 
	internal class MonsterIntrudeUnkownSpacePanel : IGameHotFixPanelInterface
	{
		/// <summary>
		/// Static, so it outlives closing and reopening the panel. OnDragEnd stores the id settled
		/// on, and RefreshMonsterList starts at that id's index while it is still listed.
		/// </summary>
		public static uint _showRoleIdTemp;
		/// <summary>
		/// Each path matches the prefab hierarchy. If a node is renamed, Find returns null and the
		/// following .gameObject or GetComponent call throws.
		/// </summary>
		private void GenAwake()
		{
			_CloseBtn = base.transform.Find("_CloseBtn").gameObject;
			_monsterNameLabel = base.transform.Find("Center/_beforeModelPanel/monsterGroup/_monsterNameLabel").GetComponent<UILabel>();
			_monsterLevelLabel = base.transform.Find("Center/_beforeModelPanel/monsterGroup/_monsterLevelLabel").GetComponent<UILabel>();
			_fightBtn = base.transform.Find("Center/_beforeModelPanel/_fightBtn").gameObject;
			_rankBtn = base.transform.Find("Center/_beforeModelPanel/_rankBtn").gameObject;
			_monsterTimeLabel = base.transform.Find("Center/_beforeModelPanel/_monsterTimeLabel").GetComponent<UILabel>();
			_monsterFightLimitLabel = base.transform.Find("Center/_beforeModelPanel/_monsterFightLimitLabel").GetComponent<UILabel>();
		}
		
		public MonsterIntudeMonsterGroup showGroup;
		public MonsterIntrudeListGroup monsterList;
		/// <summary>
		/// Door position in index units, rendered by ShowDoors. 0 is the first door, which is the
		/// user's.
		/// </summary>
		private float _dragValue;
		public GameObject _dragArea;
		private GameObject helpBtn;
		private UILabel _monsterRecomPowerLabel;
		private UILabel _monsterDiffcultValue;
		
		public Transform PlayerInfoGroup;
		public PlayerHeadIcon _headIcon;
		public UILabel _nickNameLabel;
		public Transform _titleShowExtend;
		public Transform _honor;
		public GameObject _AddBtn;
		public GameObject _friendFlag;
		public GameObject _rankAwardBtn;

		public UILabel _findMonsterTimeLabel;
		public GameObject _findMonsterTimeEndLabel;

		/// <summary>
		/// Role ids in door order for showGroup. When the user owns no entry, this list holds a
		/// leading user id that infos2 lacks, so the two lists can differ by one in length.
		/// </summary>
		public List<uint> infos = new List<uint>();
		public List<MonsterInfo> infos2 = new List<MonsterInfo>();
		/// <summary>
		/// Index into infos that UpdateDrag eases _dragValue toward. It is set from showGroup while
		/// dragging and from a list click.
		/// </summary>
		private int _curShowIndex;
		
		/// <summary>
		/// Converts drag pixels to door units: a 200-pixel drag to the left adds 1 to _dragValue,
		/// one whole door.
		/// </summary>
		private float dragPower = 0.005f;

		private float _dragDelta;

		public GameObject _monsterGroup;
		public UIProgressBar _hpBar;
		private GameObject _CloseBtn;
		private UILabel _monsterNameLabel;
		private UILabel _monsterLevelLabel;
		private GameObject _fightBtn;
		private GameObject _rankBtn;
		private UILabel _monsterTimeLabel;
		private UILabel _monsterFightLimitLabel;
		public float time;
		
		public override void Awake()
		{
			maskClickClose = false;
			GenAwake();
			helpBtn = transform.Find("Title/_HelpButton").gameObject;
			
			monsterList = HotfixUIUtil.AddHotfixItemComponent<MonsterIntrudeListGroup>(transform.Find("Center/HeroList"));
			_monsterGroup = transform.Find("Center/_beforeModelPanel/monsterGroup").gameObject;
			showGroup = HotfixUIUtil.AddHotfixItemComponent<MonsterIntudeMonsterGroup>(transform.Find("MonsterModelShowGroup"));
			_dragArea = transform.Find("MonsterModelShowGroup/Container").gameObject;

			PlayerInfoGroup = transform.Find("Center/_beforeModelPanel/PlayerGroup");
			_nickNameLabel = PlayerInfoGroup.Find("Nickname").GetComponent<UILabel>();
			_titleShowExtend = PlayerInfoGroup.Find("TitleShowExtend");
			_honor = PlayerInfoGroup.Find("Hononr");
			_AddBtn = PlayerInfoGroup.Find("AddButto").gameObject;
			_rankAwardBtn = transform.Find("Center/_beforeModelPanel/_rankAwardBtn").gameObject;
			_hpBar = transform.Find("Center/_beforeModelPanel/monsterGroup/_monsterHpBar").GetComponent<UIProgressBar>();
			_friendFlag = transform.Find("Center/_beforeModelPanel/PlayerGroup/FriendFlag").gameObject;
			_monsterRecomPowerLabel = transform.Find("Center/_beforeModelPanel/monsterGroup/_monsterRecomFightPower").GetComponent<UILabel>();
			_monsterDiffcultValue = transform.Find("Center/_beforeModelPanel/monsterGroup/_monsterdifficultValue").GetComponent<UILabel>();
			_findMonsterTimeLabel = transform.Find("Center/_beforeModelPanel/_monsterFindTimeLabel").GetComponent<UILabel>();
			_findMonsterTimeEndLabel = transform.Find("Center/_beforeModelPanel/_monsterFindEndTime").gameObject;
		}


		/// <summary>
		/// The head icon is created only once. Whatever self info is cached gets drawn now, and the
		/// replies to the requests below redraw through OnSelfInfoBack and OnMonstersInfoBack.
		/// </summary>
		public override void Init(object obj = null, bool isResume = false)
		{
			if (_headIcon == null)
			{
				_headIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(transform.Find("Center/_beforeModelPanel/PlayerGroup/PlayerHeadIcon").gameObject);
			}
			
			// Server data is requested on the first open, and again only after more than 300
			// seconds since the stored time; otherwise the cached data is drawn. The field starts at 0.
			if (time <= 0f || Time.time - time > 300f)
			{
				time = Time.time;
				MonsterIntrudeManager.ReqSelfInfo(false);
				MonsterIntrudeManager.ReqMonsterList();
			}
			RefreshInfo();
		}

		/// <summary>
		/// Rebuilds the door order from the cached self info and redraws everything for the door
		/// that ends up current. Example: server order [A, user, B] gives infos [user, A, B]. With
		/// no user entry, [A, B] gives infos [user, A, B] and infos2 [A, B]. With no self info, it
		/// stops after clearing both lists and setting the position to 0.
		/// </summary>
		void RefreshMonsterList()
		{
			_dragValue = 0;
			infos.Clear();
			infos2.Clear();
			var info = MonsterIntrudeManager.GetSelfInfo();
			if (info == null)
			{
				return;
			}
			var haveSelf = false;
			// Any entry matching the user's role id is put at index 0 of both lists, and every
			// other entry keeps server order.
			for (int i = 0; i < info.monsterInfos.Count; i++)
			{
				var monster = info.monsterInfos[i];
				if (monster.roleId == UserManager.roleId)
				{
					haveSelf = true;
					infos.Insert(0, monster.roleId);
					infos2.Insert(0, monster);

				}
				else
				{
					infos.Add(monster.roleId);
					infos2.Add(monster);
				}
			}

			if (!haveSelf)
			{
				MonsterInfo monsterInfo = new MonsterInfo();
				monsterInfo.roleId = UserManager.roleId;
				monsterInfo.isEmpty = true;
				infos.Insert(0, UserManager.roleId);
			}
			
			showGroup.Init(infos);
			monsterList.RefreshList(infos2); 
			// Restores the door stored by OnDragEnd. If that id sits at index 2, _dragValue
			// becomes 2 instead of the 0 set above.
			if (infos.Contains(_showRoleIdTemp))
			{
				_dragValue = infos.IndexOf(_showRoleIdTemp);
				showGroup.ShowDoors(_dragValue);
			}
			showGroup.ShowDoors(_dragValue);
			// The current id is read from showGroup after ShowDoors. The force flag redraws the
			// role even when showRoleId already matches.
			var curRoleId = showGroup.GetCurUid();
			RefreshRoleInfo(curRoleId,true);
			RefreshMonsterInfo(curRoleId);
			TickTime();
		}


		void RefreshInfo()
		{
			RefreshMonsterList();
			RefreshFightCount();
		}

		/// <summary>
		/// Remaining fights are the configured total minus fightTimes, and the check turns a
		/// negative difference into 0. With no self info cached, the label is left unchanged.
		/// </summary>
		void RefreshFightCount()
		{
			var info = MonsterIntrudeManager.GetSelfInfo();
			if (info != null)
			{
				var remain = HotProjectDefined.MonsterIntrude_fightTimes - info.fightTimes;
				if (remain < 0)
				{
					remain = 0;
				}
				_monsterFightLimitLabel.text = remain.ToString();
			}
		}
		
		/// <summary>
		/// Assumes GetSelfInfo() is not null. A missing or empty entry hides the monster group and
		/// all three buttons. Otherwise they show, and the fight button is grayed unless both the
		/// monster and the user still allow a fight.
		/// </summary>
		void RefreshMonsterInfo(uint roleId)
		{
			//怪物本身信息
			MonsterInfo monster = MonsterIntrudeManager.GetSelfInfo().monsterInfos.Find(p => p.roleId == roleId);
			if (monster == null || monster.isEmpty)
			{
				_monsterGroup.gameObject.SetActive(false);
				_fightBtn.gameObject.SetActive(false);
				_rankAwardBtn.SetActive(false);
				_rankBtn.SetActive(false);
				return;
			}
			else
			{
				_monsterGroup.gameObject.SetActive(true);
				_fightBtn.gameObject.SetActive(true);
				_rankAwardBtn.SetActive(true);
				_rankBtn.SetActive(true);
			}
			
			var hasTimes = MonsterIntrudeManager.CanFightMonster(roleId);
			var hasSelfTimes = MonsterIntrudeManager.HasFightTimeNomal();
			var canEnter = hasTimes && hasSelfTimes;
			_fightBtn.GetComponent<UIWidget>().SetGray(!canEnter);

			float hpValue = 1;
			hpValue = monster.GetHpValue();

			_hpBar.value = (hpValue);
			
			// Level-bound labels reload only when the level id changes. Paging between two doors
			// of the same level skips both table lookups, while HP and the fight button still
			// update above.
			if (monster.levelId == _showLevelTemp)
			{
				return;
			}
			_showLevelTemp = monster.levelId;
			// The boss and the recommended power come from two tables keyed by the same level id.
			// Each label pair changes only when its lookup finds a value; otherwise it keeps the
			// previous text.
			LevelDefinition levelDef = DuplicateDefined.GetInstance().GetLevelDefinition(
				1002, monster.levelId);
			MonsterIntrudeEnemyDefintion levelDef2 = MonsterIntrudeDefined.GetInstance().GetMonster(monster.levelId);
			MonsterDefinition bossMonster = VirtualDreamLandDoorGroup.GetBoss(levelDef);
			if (bossMonster != null)
			{
				_monsterLevelLabel.text = bossMonster.level.ToString();
				_monsterNameLabel.text = bossMonster.name;
			}
			if (levelDef2 != null)
			{
				_monsterRecomPowerLabel.text = levelDef2.recommendFight.ToString();
				_monsterDiffcultValue.text = levelDef2.difficultValue.ToString();
			}
		}
		/// <summary>
		/// Role whose details are drawn, and the role that OnClickFight, EnterFight,
		/// OnClickAddFriend and TickTime act on. OnDisable sets it to 0.
		/// </summary>
		uint showRoleId;
		private uint _showLevelTemp;

		/// <summary>
		/// Every call in this class passes forceRefresh true, so the early return below does not
		/// fire for them.
		/// </summary>
		void RefreshRoleInfo(uint roleId, bool forceRefresh = false)
		{
			if (roleId == showRoleId && !forceRefresh)
			{
				return;
			}
			showRoleId = roleId;
			MonsterInfo monster;
			// For the user: with no live entry, the player group and friend flag hide and nothing
			// more is drawn. Otherwise the local profile fills the group, and the add button and
			// friend flag stay hidden.
			if (roleId == UserManager.roleId)
			{
				monster = MonsterIntrudeManager.GetSelfInfo().monsterInfos.Find(p => p.roleId == UserManager.roleId);
				if (monster == null || monster.isEmpty)
				{
					PlayerInfoGroup.gameObject.SetActive(false);
					_friendFlag.SetActive(false);
					return;
				}
				else
				{
					PlayerInfoGroup.gameObject.SetActive(true);
				}
				_headIcon.Init(UserManager.HeadImgId, UserManager.HeadBorderId, UserManager.headPath, (byte)1);
				_nickNameLabel.text = UserManager.nickname;
				UIUtil.AddTitle(_titleShowExtend, HotfixUserManager.titleId);
				HotfixUIUtil.AddHonor(_honor, HotfixUserManager.honorId);
				_AddBtn.gameObject.SetActive(false);
				_friendFlag.SetActive(false);
			}
			else
			{
				PlayerInfoGroup.gameObject.SetActive(true);
				// Another role is drawn from the user cache. While that role is missing, the group
				// stays visible with its previous content and a request goes out; OnUserInfoResult
				// answers it by redrawing.
				var userInfo = UserManager.GetUserCacheInfo(roleId);
				if (userInfo != null)
				{
					_headIcon.Init(userInfo.headId, userInfo.headBorderId, userInfo.headPath, (byte)1);
					_nickNameLabel.text = userInfo.nickName;
					string titleStr;
					// Title and honor arrive as strings in passHotData. A missing key leaves the
					// string null before ToUInt32 converts it.
					userInfo.passHotData.TryGetValue("TitleId", out titleStr);
					var titleId = StringExtend.ToUInt32(titleStr);
					UIUtil.AddTitle(_titleShowExtend, titleId);
					string honorStr;
					userInfo.passHotData.TryGetValue("HonorId", out honorStr);
					var honorId = StringExtend.ToUInt32(honorStr);
					HotfixUIUtil.AddHonor(_honor, honorId);
					var info = FriendsManager.myFriendsList.Find(p => p.userId == roleId);
					_AddBtn.SetActive(false);
					_friendFlag.SetActive(false);
				}
				else
				{
					UserManager.RequestUserInfo(roleId, false);
				}
			}

		}


		public override void OnClose(GameObject button = null)
		{
		}


		public override void Start()
		{
		}


		public override void OnDestory()
		{
		}
		
		/// <summary>
		/// Each subscription here has a matching removal in OnDisable, so no handler fires on a
		/// closed panel. TickTime then runs once per second.
		/// </summary>
		public override void OnEnable()
		{
			UIEventListener.Get(_fightBtn).onClick += OnClickFight;
			UIEventListener.Get(_rankBtn).onClick += OnClickRank;
			UIEventListener.Get(_rankAwardBtn).onClick += OnClickRankAwardBtn;
			
			UIEventListener.Get(_dragArea).onDrag += OnDrag;
			UIEventListener.Get(_dragArea).onDragEnd += OnDragEnd;
			UIEventListener.Get(_dragArea).onDragStart += OnDragStart;
			UIEventListener.Get(_AddBtn).onClick += OnClickAddFriend;
			UIEventListener.Get(helpBtn).onClick += OnClickHelp;

			MonsterIntrudeListGroup.clickMonsterCallback += OnClickMonsterListItem;
			MonsterIntrudeManager.OnSelfInfoGet += OnSelfInfoBack;
			MonsterIntrudeManager.OnMonsterInfoGet += OnMonstersInfoBack;
			MonsterIntrudeManager.OnReqRank += OnReqRankBack;
			MonsterIntrudeManager.OnMonsterUpdate += OnMonsersInfoPush;
			MonsterIntrudeManager.OnMonsterKilled += OnMonsersInfoPush;
			MonsterIntrudeManager.OnMonsterPastCallback += OnMonsterPast;
			UserManager.OnUserInfoResult += OnUserInfoResult;
			MonsterIntrudeManager.OnReqFight += OnReqFight;

			Tick.AddSecondsInvoke(TickTime);
		}


		public override void OnDisable()
		{
			showRoleId = 0;
			UIEventListener.Get(_fightBtn).onClick -= OnClickFight;
			UIEventListener.Get(_rankBtn).onClick -= OnClickRank;
			UIEventListener.Get(_rankAwardBtn).onClick -= OnClickRankAwardBtn;
			UIEventListener.Get(_dragArea).onDrag -= OnDrag;
			UIEventListener.Get(_dragArea).onDragEnd -= OnDragEnd;
			UIEventListener.Get(_dragArea).onDragStart -= OnDragStart;
			UIEventListener.Get(_AddBtn).onClick -= OnClickAddFriend;
			UIEventListener.Get(helpBtn).onClick -= OnClickHelp;

			MonsterIntrudeListGroup.clickMonsterCallback -= OnClickMonsterListItem;
			MonsterIntrudeManager.OnSelfInfoGet -= OnSelfInfoBack;
			MonsterIntrudeManager.OnMonsterInfoGet -= OnMonstersInfoBack;
			MonsterIntrudeManager.OnReqRank -= OnReqRankBack;
			MonsterIntrudeManager.OnMonsterUpdate -= OnMonsersInfoPush;
			MonsterIntrudeManager.OnMonsterKilled -= OnMonsersInfoPush;
			MonsterIntrudeManager.OnMonsterPastCallback -= OnMonsterPast;
			MonsterIntrudeManager.OnReqFight -= OnReqFight;
			UserManager.OnUserInfoResult -= OnUserInfoResult;
			Tick.RemoveSecondsInvoke(TickTime);
			
			// Also stops a snap still in progress, since UpdateDrag is added at each drag end
			// rather than here.
			Tick.RemoveFrameInvoke(UpdateDrag);
		}

		void OnReqFight()
		{
			RefreshFightCount();
		}
		void OnMonsterPast()
		{
			RefreshMonsterList();
		}


		/// <summary>
		/// The pushed role id is not used. Any monster update or kill rebuilds the whole list and
		/// the fight count.
		/// </summary>
		void OnMonsersInfoPush(uint roleId)
		{
			RefreshFightCount();
			RefreshMonsterList();
		}
		
		
		/// <summary>
		/// Asks to befriend showRoleId unless the friend list is full. RefreshRoleInfo hides this
		/// button in both of its branches.
		/// </summary>
		void OnClickAddFriend(GameObject go)
		{
			if (FriendsManager.IsFriendsFull(true))
			{
				UIManager.ShowFloatTips(LangDefined.GetText("好友已满,无法添加"));
				return;
			}
			FriendsManager.ReqAddFriends(showRoleId, true);
		}

		/// <summary>
		/// Reply to the ReqRankInfo sent by OnClickRank. The rank panel opens only when that role's
		/// entry now carries rankInfo.
		/// </summary>
		void OnReqRankBack(uint roleId)
		{
			var info = MonsterIntrudeManager.GetSelfInfo();
			if (info != null)
			{
				var monster = info.monsterInfos.Find(p => p.roleId == roleId);
				if (monster != null && monster.rankInfo != null)
				{
					UIManager.ShowModule(HotfixUIModuleName.MonsterIntrudeDamageRankPanel, new object[] { monster.rankInfo });
				}
			}
		}
		
		
		/// <summary>
		/// For a live entry of showRoleId, shows the seconds left until endTime and hides the join
		/// countdown. The clamp keeps a negative value from reaching the uint cast. Example: an
		/// endTime 90.4 s ahead formats as 90. With no live entry or no self info, this label hides
		/// and the join countdown shows instead.
		/// </summary>
		public void TickTime()
		{
			var info = MonsterIntrudeManager.GetSelfInfo();
			if (info != null)
			{
				MonsterInfo monster = info.monsterInfos.Find(p => p.roleId == showRoleId);
				if (monster == null || monster.isEmpty)
				{
					_monsterTimeLabel.gameObject.SetActive(false);
					RefreshFindMonsterTime(true);
					return;
				}
				else
				{
					_monsterTimeLabel.gameObject.SetActive(true);
				}

				var length = (TimeUtil.ToServerLocalDateTime(monster.endTime) - TimeManager.GetServerLocalDateTime()).TotalSeconds;
				if (length < 0)
				{
					length = 0;
				}

				_monsterTimeLabel.text = TimeUtil.Format((uint) length, false, false);
				RefreshFindMonsterTime(false);
			}
			else
			{
				RefreshFindMonsterTime(true);
				_monsterTimeLabel.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// With active false, both join labels hide. Otherwise the current definition's joinEndTime
		/// decides: time left shows the countdown, and no time left or no definition shows the
		/// ended label.
		/// </summary>
		public void RefreshFindMonsterTime(bool active)
		{
			if (!active)
			{
				_findMonsterTimeLabel.gameObject.SetActive(false);
				_findMonsterTimeEndLabel.gameObject.SetActive(false);
			}
			else
			{
				var now = TimeManager.GetServerLocalDateTime();
				var def = MonsterIntrudeManager.GetCurrentDef(now);
				if (def != null)
				{
					var length = (def.joinEndTime - now).TotalSeconds;
					if (length > 0)
					{
						_findMonsterTimeLabel.gameObject.SetActive(true);
						_findMonsterTimeEndLabel.gameObject.SetActive(false);
						_findMonsterTimeLabel.text = TimeUtil.Format((uint) length, false, false);
					}
					else
					{
						_findMonsterTimeLabel.gameObject.SetActive(false);
						_findMonsterTimeEndLabel.gameObject.SetActive(true);
					}
				}
				else
				{
					_findMonsterTimeLabel.gameObject.SetActive(false);
					_findMonsterTimeEndLabel.gameObject.SetActive(true);
				}
			}
		}

		/// <summary>
		/// Redraws only when the arriving profile belongs to the role shown now. Replies for roles
		/// already paged past are dropped.
		/// </summary>
		private void OnUserInfoResult(UserInfo roleInfo)
		{
			if (roleInfo.userId == showRoleId)
			{
				RefreshRoleInfo(showRoleId, true);
				RefreshMonsterInfo(showRoleId);
			}
		}

		void OnMonstersInfoBack()
		{
			RefreshMonsterList();
		}

		void OnSelfInfoBack()
		{
			RefreshMonsterList();
			RefreshFightCount();
		}

		/// <summary>
		/// Both checks are passed true, and CanFightMonster runs only when the user still has
		/// fights. When both pass, the fight settings panel opens with EnterFight as its go
		/// callback.
		/// </summary>
		public void OnClickFight(GameObject btn)
		{
			var hasFight = MonsterIntrudeManager.HasFightTimeNomal(true);
			var hasMonsterTime = hasFight && MonsterIntrudeManager.CanFightMonster(showRoleId, true);
			if (!hasFight || !hasMonsterTime)
			{
				return;
			}
			//打开设置面板
			FightParam data = new FightParam();
			data.fightWayType = (uint)FightEntranceWayType.MonsterDoorGroup;
			data.showEnemy = false;
			data.goLabelDes = LangDefined.GetText("战斗");
			data.goCallBack = EnterFight;
			data.isSaveMode = false; //不存储普通副本设置信息
			UIManager.ShowModule("FightSettingPanel2", data);
		}

		private void OnClickHelp(GameObject go)
		{
			UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("MonsterIntrude"));
		}
		/// <summary>
		/// Reads showRoleId when the settings panel calls back, not when the fight button was
		/// clicked.
		/// </summary>
		void EnterFight(FightParam obj)
		{
			MonsterIntrudeManager.ReqEnterFight(showRoleId, obj.isSkipFight);
		}

		void OnClickRankAwardBtn(GameObject go)
		{
			var info = MonsterIntrudeManager.GetSelfInfo();
			if (info != null)
			{
				// Matches by showGroup's current id rather than showRoleId. The award panel
				// receives the entry's level id.
				var monster = info.monsterInfos.Find(p => p.roleId == showGroup.GetCurUid());
				if (monster != null && !monster.isEmpty)
				{
					UIManager.ShowModule(HotfixUIModuleName.MonsterIntrudeNormalAwardPanel, monster.levelId);
				}
			}
		}
		
		public void OnClickRank(GameObject rankBtn)
		{
			var info = MonsterIntrudeManager.GetSelfInfo();
			if (info != null)
			{
				var monster = info.monsterInfos.Find(p => p.roleId == showGroup.GetCurUid());
				if (monster != null && !monster.isEmpty)
				{
					MonsterIntrudeManager.ReqRankInfo(monster.roleId);
				}
			}
		}
		/// <summary>
		/// A list click sets the snap target directly and redraws that role, then OnDragEnd(null)
		/// starts the eased move. An id not in infos is ignored.
		/// </summary>
		void OnClickMonsterListItem(uint roleId)
		{
			int targetIndex = infos.IndexOf(roleId);
			
			if (targetIndex >= 0)
			{
				_curShowIndex = targetIndex;
				RefreshRoleInfo(roleId,true);
				RefreshMonsterInfo(roleId);
				OnDragEnd(null);
			}
		}
		
		/// <summary>
		/// A single door never moves. Dragging left (negative x) raises _dragValue toward later
		/// doors, and on every drag event the nearest door becomes the snap target and its details
		/// are redrawn.
		/// </summary>
		void OnDrag(GameObject go, Vector2 delta)
		{
			if (infos == null || infos.Count ==1)
			{
				return;
			}

			_dragValue += -delta.x * dragPower;
			showGroup.ShowDoors(_dragValue);
			//保存下当前展示的page
			_curShowIndex = showGroup.CurShowIndex; //最接近的
			var curRoleId = showGroup.GetCurUid();
			RefreshRoleInfo(curRoleId,true);
			RefreshMonsterInfo(curRoleId);
		}
		
		void OnDragStart(GameObject go)
		{
			_dragDelta = 0;
			Tick.RemoveFrameInvoke(UpdateDrag);
		}

		/// <summary>
		/// Saves showGroup's current id for the next rebuild and restarts the snap. Removing before
		/// adding keeps a single UpdateDrag registration if a snap was still running.
		/// </summary>
		void OnDragEnd(GameObject go)
		{
			_showRoleIdTemp = showGroup.GetCurUid();
			Tick.RemoveFrameInvoke(UpdateDrag);
			Tick.AddFrameInvoke(UpdateDrag);
			_dragDelta = 0;
		}
		
		/// <summary>
		/// Each frame moves _dragValue toward _curShowIndex by a small constant step plus three
		/// times the gap per second. Example: at 1.4 heading to 2 with dt 0.02, the step is 0.0006
		/// + 0.036, giving 1.4366. Within 0.001 it lands exactly and unregisters itself.
		/// </summary>
		private void UpdateDrag()
		{
			var dt = Mathf.Min(Time.deltaTime, 0.1f); //避免间隔时间过长
			
			if (Mathf.Abs(_dragValue - _curShowIndex) > 0.001f)
			{
				// With dt capped at 0.1, the gap term covers at most 30% of the gap per frame, so
				// by itself it never passes the target. The constant term keeps tiny gaps closing.
				_dragValue += Mathf.Sign(_curShowIndex - _dragValue) * dt * 0.03f+ (_curShowIndex - _dragValue)*dt* 3;
			}
			else
			{
				_dragValue = _curShowIndex;
				Tick.RemoveFrameInvoke(UpdateDrag);
			}
			showGroup.ShowDoors(_dragValue);
		}
	}
}
