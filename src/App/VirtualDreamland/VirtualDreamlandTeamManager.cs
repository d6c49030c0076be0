/*
 * Keeps client-side state for the team mode: it fetches the team's boss list, fight count and
 * cooldown window from the server, prunes expired or dead bosses on a timer, and sends boss
 * selection and fight requests. TryInit requests this info once the team feature is open and
 * otherwise waits for a level-up; a successful ReqGetInfo registers a daily reset listener that
 * clears the loaded marker and runs TryInit again. Init must be called before server boss pushes
 * are received, and those pushes update or add entries in bossList. Member order lives in
 * _posList: it is loaded from player prefs, reconciled with current team members and sent with
 * non-boss fights, while other players' defence lineups are cached per user id. Results reach the
 * UI only through the static Action events, and ReLogining clears the state and detaches the
 * listeners.
 */
using System;
using System.Collections.Generic;
using Qingame.Collections;
using Qingame.Sproto;
using Qingame.Utils;
using Qingame.Utils.Pool;
using Dalnoro.App.Arena;
using Dalnoro.App.Duplicate;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.Fight;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.Scene;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Unit;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.App.VirtualDreamland
{
	public static class VirtualDreamlandTeamManager
	{
		/// <summary>
		/// Fight way types requested for defence lineups; wherever both are checked, 64 is
		/// preferred over 59.
		/// </summary>
		public static int[] fightWayTypeList = new int[] { 64,59 };

		/// <summary>
		/// Team mode level used by levelDefinition; raised by one after each won non-boss fight and
		/// set to 0 by ReLogining.
		/// </summary>
		public static uint levelId = 1u;
		/// <summary>
		/// Team id for which ReqGetInfo last got a reply; 0 makes the next ReqGetInfo send a
		/// request.
		/// </summary>
		public static uint getInfoTeam;
		public static DateTime startTime;
		public static DateTime endTime;
		public static uint teamId;
		public static int times;
		public static BattleResultInfo battleResultInfo;
		/// <summary>
		/// Live bosses for the team, pruned by CheckBossList and updated by OnBossPush.
		/// </summary>
		public static List<VirtualDreamlandTeamBossInfo> bossList = new List<VirtualDreamlandTeamBossInfo>();
		/// <summary>
		/// Candidate bosses from ReqGetBossList; each has only levelId and isSelect set.
		/// </summary>
		public static List<VirtualDreamlandTeamBossInfo> bossSelectList = new List<VirtualDreamlandTeamBossInfo>();

		/// <summary>
		/// Defence lineups per user id, filled by GetDefenceInfo and its reply handler.
		/// </summary>
		private static Dictionary<uint, VirtualDreamlandTeamDefenceInfo> _defenceDcit = new Dictionary<uint, VirtualDreamlandTeamDefenceInfo>();

		/// <summary>
		/// Ordered member user ids; index i is sent as PosId i + 1 in non-boss fights.
		/// </summary>
		private static List<uint> _posList = new List<uint>();
		public static List<uint> posList
		{
			get
			{
				return _posList;
			}
		}

		private static LevelDefinition _levelDefinition;
		/// <summary>
		/// Same lazy lookup as the boss info's level definition, but under group 10018 and keyed on
		/// the static levelId.
		/// </summary>
		public static LevelDefinition levelDefinition
		{
			get
			{
				if (_levelDefinition == null || _levelDefinition.id != levelId)
				{
					_levelDefinition = DuplicateDefined.GetInstance().GetLevelDefinition(10018u, levelId);
				}
				return _levelDefinition;
			}
		}

		public static Action OnInitBack;
		public static Action<BattleResultInfo> OnFightFinish;
		public static Action<uint> OnSelectBoss;
		public static Action OnGetSelectBossList;
		public static Action<uint, bool> OnBossPushBack;
		public static Action<ArenaDefenceInfo> OnDefenceInfoBack;
		public static Action OnBossChange;

		/// <summary>
		/// Pruned first, so expired or dead bosses do not count toward the
		/// FriendTeamManager.InviteMax limit.
		/// </summary>
		public static bool isFull
		{
			get
			{
				CheckBossList();
				return bossList.Count >= FriendTeamManager.InviteMax;
			}
		}

		/// <summary>
		/// Runs six checks in order and stops at the first failure, showing its tip only when
		/// isTips is set: levelId above the minimum level, a full team, startTime not within today,
		/// no cooldown after a team change, no live boss of this player, and room in the boss list.
		/// </summary>
		public static bool IsCanSelect(bool isTips)
		{
			// A levelId equal to the minimum also fails.
			if (levelId <= VoidStateTeamBossDefined.GetInstance().minLevel)
			{
				if (isTips)
				{
					UIManager.ShowFloatTips(LangDefined.GetText("虚空之镜小队模式关卡通关未达到最低要求,无法选择"));
				}
				return false;
			}

			if (!FriendTeamManager.IsFull())
			{
				if (isTips)
				{
					UIManager.ShowFloatTips(LangDefined.GetText("未加入下队或小队未满,无法选择"));
				}
				return false;
			}

			if (TimeManager.IsInTodayTimeLocal(startTime))
			{
				if (isTips)
				{
					UIManager.ShowFloatTips(LangDefined.GetText("您今日发现Boss的次数已达上限,无法选择"));
				}
				return false;
			}

			// The cooldown applies only when the server recorded a different team; for example, an
			// endTime 90 seconds away blocks selection and shows about 90 seconds remaining.
			if (IsChange())
			{
				long seconds = (long)(endTime - TimeManager.GetServerLocalDateTime()).TotalSeconds;
				if (seconds > 0)
				{
					if (isTips)
					{
						UIManager.ShowFloatTips(string.Format(LangDefined.GetText("剩余冷却时间:{0}"), TimeUtil.Format((uint)seconds, false, true)));
					}
					return false;
				}
			}

			CheckBossList();
			if (bossList.Find(p => p.userId == UserManager.roleId) != null)
			{
				if (isTips)
				{
					UIManager.ShowFloatTips(LangDefined.GetText("您发现的Boss尚未死亡或过期,无法选择"));
				}
				return false;
			}

			if (isFull)
			{
				if (isTips)
				{
					UIManager.ShowFloatTips(LangDefined.GetText("Boss列表已满,无法选择"));
				}
				return false;
			}

			return true;
		}

		/// <summary>
		/// Swaps the entry at pos with the one above it (pos - 1) or below it (pos + 1) and returns
		/// the new index. It returns -1 for an out-of-range pos or a move past either end; for
		/// example, with [a, b, c], PosMove(true, 2) gives [a, c, b] and returns 1.
		/// </summary>
		public static int PosMove(bool isUp, int pos)
		{
			if (pos < 0 || pos >= _posList.Count)
			{
				return -1;
			}
			if (isUp)
			{
				if (pos > 0)
				{
					int targetPos = pos - 1;
					uint targetUserId = _posList[pos];
					_posList[pos] = _posList[targetPos];
					_posList[targetPos] = targetUserId;
					return targetPos;
				}
			}
			else
			{
				if (pos + 1 < _posList.Count)
				{
					int targetPos = pos + 1;
					uint targetUserId = _posList[pos];
					_posList[pos] = _posList[targetPos];
					_posList[targetPos] = targetUserId;
					return targetPos;
				}
			}
			return -1;
		}

		public static void Init()
		{
			bossSelectList.Clear();
			// Removing first keeps repeated Init calls from registering the push handler twice.
			SocketConnection.RemoveCommandListener("c2241", OnBossPush);
			SocketConnection.AddCommandListener("c2241", OnBossPush);
		}

		public static void TryInit()
		{
			// Unsubscribed first so the handler is attached at most once; it stays attached only
			// while the feature is closed, and each level-up retries.
			UserManager.OnLevelUpgrade -= OnLevelUpgrade;
			if (FriendTeamManager.IsOpen(false))
			{
				ReqGetInfo();
			}
			else
			{
				UserManager.OnLevelUpgrade += OnLevelUpgrade;
			}
		}

		private static void OnLevelUpgrade(uint arg1, uint arg2)
		{
			TryInit();
		}

		public static void LoadPosList()
		{
			// With saved ids, a new list replaces _posList; otherwise _posList stays empty.
			uint[] tmpPosList = HotfixPlayerPrefsUtil.GetVirtualDreamlandTeam();
			_posList.Clear();
			if (tmpPosList != null)
			{
				_posList = new List<uint>(tmpPosList);
			}
		}

		/// <summary>
		/// Keeps the saved order for ids still in the team, drops departed ids, then appends new
		/// members in team order. For example, saved [3, 1, 9] with members 1, 2, 3 gives [3, 1,
		/// 2]; nothing changes when GetMembers returns null.
		/// </summary>
		public static void CheckPosList()
		{
			List<FriendTeamMemberInfo> members = FriendTeamManager.GetMembers();
			if (members != null)
			{
				List<uint> tmpList = new List<uint>();
				tmpList.AddRange(_posList);
				_posList.Clear();

				for (int i = 0; i < tmpList.Count; i++)
				{
					uint userId = tmpList[i];
					if (members.Find(p => p.userId == userId) != null)
					{
						_posList.Add(userId);
					}
				}

				for (int i = 0; i < members.Count; i++)
				{
					var item = members[i];
					if (!_posList.Contains(item.userId))
					{
						_posList.Add(item.userId);
					}
				}
			}
		}

		public static void SavePosList()
		{
			HotfixPlayerPrefsUtil.SetVirtualDreamlandTeam(_posList);
		}

		/// <summary>
		/// Removes bosses whose endTime has passed or that are dead, then arms a single timeout for
		/// the earliest remaining endTime so pruning runs again when that boss expires.
		/// OnBossChange fires only if something was removed.
		/// </summary>
		public static void CheckBossList()
		{
			bool isAnyChange = false;
			// Cancelling the previous timer keeps at most one pending timeout.
			Tick.RemoveTimeoutInvoke(TimeoutInvoke);
			DateTime now = TimeManager.GetServerLocalDateTime();
			DateTime nextEndTime = DateTime.MaxValue;
			for (int i = bossList.Count - 1; i >= 0; i--)
			{
				var item = bossList[i];
				if (item.endTime <= now)
				{
					bossList.RemoveAt(i);
					isAnyChange = true;
					continue;
				}
				else if (item.isDeath)
				{
					bossList.RemoveAt(i);
					isAnyChange = true;
					continue;
				}
				else if (nextEndTime > item.endTime)
				{
					nextEndTime = item.endTime;
				}
			}

			if (nextEndTime != DateTime.MaxValue)
			{
				double totalSeconds = (nextEndTime - now).TotalSeconds;
				if (totalSeconds > 0)
				{
					// The delay has a floor of 2 seconds; for example, a boss ending 0.5 seconds
					// from now is rechecked after 2 seconds.
					if (totalSeconds < 2)
					{
						totalSeconds = 2;
					}
					Tick.AddTimeoutInvoke(TimeoutInvoke, (float)totalSeconds);
				}
			}

			if (isAnyChange)
			{
				DispatchBossChange();
			}
		}

		static void TimeoutInvoke()
		{
			CheckBossList();
		}

		/// <summary>
		/// True only when the server recorded a team id and the player's current team differs from
		/// it; a teamId of 0 means none was recorded.
		/// </summary>
		public static bool IsChange()
		{
			if (teamId != 0
				&& FriendTeamManager.GetTeamId() != teamId)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the manager to its pre-login state by clearing counters, lists, the lineup cache
		/// and the timer, and by detaching the listeners added by Init, TryInit, GetDefenceInfo and
		/// ReqGetInfo.
		/// </summary>
		public static void ReLogining()
		{
			UserManager.OnLevelUpgrade -= OnLevelUpgrade;
			getInfoTeam = 0u;
			levelId = 0u;
			_levelDefinition = null;
			startTime = DateTime.MinValue;
			endTime = DateTime.MinValue;
			times = 0;
			bossList.Clear();
			_defenceDcit.Clear();
			_posList.Clear();
			bossSelectList.Clear();
			Tick.RemoveTimeoutInvoke(TimeoutInvoke);

			SocketConnection.RemoveCommandListener("c2241", OnBossPush);
			HotFormationHandler.OnArrDefenceInfoBack -= OnDefenceInfoListBack;
			TimeManager.RemoveTimeResetListener(TimeResetListener);
		}

		/// <summary>
		/// Builds fixed attributes from a pooled UnitParam, which goes back to the pool after use;
		/// returns null for a null definition.
		/// </summary>
		public static DoubleTable GetMonsterAttr(MonsterDefinition monsterDef)
		{
			if (monsterDef != null)
			{
				UnitParam param = PoolCache.GetObject<UnitParam>();
				param.unitId = monsterDef.unitId;
				param.level = monsterDef.level;
				param.rank = monsterDef.rank;
				param.advanced = monsterDef.advanced;
				param.monsterDataDef = monsterDef.dataDef;
				DoubleTable attrDic = UnitAttributeUtil.CreateFixedAttribute(param);
				PoolCache.PutObject<UnitParam>(param);
				return attrDic;
			}
			return null;
		}

		/// <summary>
		/// Fight power from those attributes at the monster's level, or 0 when there is no
		/// definition.
		/// </summary>
		public static int GetMonsterFight(MonsterDefinition monsterDef)
		{
			DoubleTable attrDic = GetMonsterAttr(monsterDef);
			if (attrDic != null && monsterDef != null)
			{
				return UnitCalculateUtil.GetFightPower(attrDic, monsterDef.level);
			}
			return 0;
		}

		/// <summary>
		/// Fills only entries already created by GetDefenceInfo, so replies for other user ids are
		/// ignored. It takes the type 64 lineup, falling back to 59, and stamps it with the current
		/// time and isFight cleared, so the 60-second freshness window applies.
		/// </summary>
		static void OnDefenceInfoListBack(uint userId, List<ArenaDefenceInfo> infos)
		{
			VirtualDreamlandTeamDefenceInfo _VirtualDreamlandTeamDefenceInfo;
			if (infos != null && _defenceDcit.TryGetValue(userId, out _VirtualDreamlandTeamDefenceInfo))
			{
				ArenaDefenceInfo info = infos.Find(p => p.fightWayType == 64);
				if (info == null)
				{
					info = infos.Find(p => p.fightWayType == 59);
				}
				if (info != null)
				{
					_VirtualDreamlandTeamDefenceInfo.info = info;
					_VirtualDreamlandTeamDefenceInfo.time = TimeManager.GetServerLocalDateTime();
					_VirtualDreamlandTeamDefenceInfo.isFight = false;
					DispatchDefenceInfoBack(_VirtualDreamlandTeamDefenceInfo.info);
				}
			}
		}

		/// <summary>
		/// Serves a still-fresh cached lineup at once through OnDefenceInfoBack; otherwise it asks
		/// the server for type 64 alone if the cached lineup has that type, or for both types if
		/// not. The first request for a user creates an empty entry so the reply handler accepts
		/// the result.
		/// </summary>
		public static void GetDefenceInfo(uint userId)
		{
			// Removing before adding keeps a single subscription across calls.
			HotFormationHandler.OnArrDefenceInfoBack -= OnDefenceInfoListBack;
			HotFormationHandler.OnArrDefenceInfoBack += OnDefenceInfoListBack;
			VirtualDreamlandTeamDefenceInfo _VirtualDreamlandTeamDefenceInfo;
			if (_defenceDcit.TryGetValue(userId, out _VirtualDreamlandTeamDefenceInfo))
			{
				if (_VirtualDreamlandTeamDefenceInfo.isEffective)
				{
					DispatchDefenceInfoBack(_VirtualDreamlandTeamDefenceInfo.info);
				}
				else
				{
					if (_VirtualDreamlandTeamDefenceInfo.fightWayType == 64)
					{
						HotFormationHandler.RequestOpponentDefenseInfMulti(userId, string.Empty, new int[] { 64 });
					}
					else
					{
						HotFormationHandler.RequestOpponentDefenseInfMulti(userId, string.Empty, fightWayTypeList);
					}
				}
				return;
			}
			_defenceDcit[userId] = new VirtualDreamlandTeamDefenceInfo();
			HotFormationHandler.RequestOpponentDefenseInfMulti(userId, string.Empty, fightWayTypeList);
		}

		/// <summary>
		/// Returns the type 64 formation. If only type 59 exists, a new type 64 formation is built
		/// from its units, pets and tech and is saved only when isSave is set; the result is null
		/// when neither exists.
		/// </summary>
		public static FightSettingInfo GetFormation(bool isSave = false)
		{
			FightSettingInfo info = FightManager.formationHandler.GetFormation(64);
			FightSettingInfo info2 = FightManager.formationHandler.GetFormation(59);
			if (info == null && info2 != null)
			{
				info = new FightSettingInfo();
				info.list = info2.list;
				info.petList = info2.petList;
				info.fightWayType = 64;
				info.techId = info2.techId;
				if (isSave)
				{
					FightManager.formationHandler.SaveFormation(info);
				}
			}
			return info;
		}

		/// <summary>
		/// Does nothing without a team (after resetting getInfoTeam) or when info for the current
		/// team is already loaded. The marker is set only in the reply handler, so calls made
		/// before the reply arrives send again.
		/// </summary>
		public static void ReqGetInfo(bool isGetBossSelect = false)
		{
			if (!FriendTeamManager.HasTeam())
			{
				getInfoTeam = 0;
				return;
			}

			if (getInfoTeam == FriendTeamManager.GetTeamId())
			{
				return;
			}
			LoadPosList();
			CheckPosList();

			Action<SpRpcResult> function = delegate (SpRpcResult result)
			{
				// Marks this team as loaded, so later calls are skipped until a reset or a team
				// change.
				getInfoTeam = FriendTeamManager.GetTeamId();
				bossList.Clear();
				// Each missing field resets to its default instead of keeping the previous value.
				if (result.Data["Times"] != null)
				{
					times = result.Data["Times"].AsInt();
				}
				else
				{
					times = 0;
				}
				if (result.Data["StartTime"] != null)
				{
					startTime = result.Data["StartTime"].AsLong().ToServerLocalDateTime();
				}
				else
				{
					startTime = DateTime.MinValue;
				}
				if (result.Data["EndTime"] != null)
				{
					endTime = result.Data["EndTime"].AsLong().ToServerLocalDateTime();
				}
				else
				{
					endTime = DateTime.MinValue;
				}
				if (result.Data["TeamId"] != null)
				{
					teamId = result.Data["TeamId"].AsUint();
				}
				else
				{
					teamId = 0;
				}
				if (result.Data["BossList"] != null)
				{
					SpObject[] objs = result.Data["BossList"].ToSpObjectArray();
					if (objs != null)
					{
						for (int i = 0; i < objs.Length; i++)
						{
							VirtualDreamlandTeamBossInfo bossInfo = VirtualDreamlandTeamBossInfo.Create(objs[i]);
							bossList.Add(bossInfo);
						}
					}
				}
				// Removing before adding keeps the daily reset listener registered once.
				TimeManager.RemoveTimeResetListener(TimeResetListener);
				TimeManager.AddTimeResetListener(TimeResetListener);
				DispatchInitBack();
			};
			SocketConnection.SendAsyncDiscRetry("c4308", null, function);
		}

		/// <summary>
		/// Only the Zero reset clears the loaded marker and candidates, so TryInit fetches fresh
		/// data.
		/// </summary>
		private static void TimeResetListener(TimeResetType obj)
		{
			if (obj == TimeResetType.Zero)
			{
				getInfoTeam = 0;
				bossSelectList.Clear();
				TryInit();
			}
		}

		/// <summary>
		/// Updates the existing entry for the pushed Uid in place. A new entry is added only if it
		/// is alive, and when it belongs to this player its window and the current team id become
		/// the player's own startTime, endTime and teamId. A dead new entry clears endTime, and
		/// isAddNew tells listeners whether an entry was appended.
		/// </summary>
		static void OnBossPush(SpRpcResult result)
		{
			if (result.Data["Uid"] != null)
			{
				uint userId = result.Data["Uid"].AsUint();
				bool isAddNew = false;
				VirtualDreamlandTeamBossInfo bossInfo = bossList.Find(p => p.userId == userId);
				if (bossInfo != null)
				{
					VirtualDreamlandTeamBossInfo.Create(result.Data, bossInfo);
				}
				else
				{
					bossInfo = VirtualDreamlandTeamBossInfo.Create(result.Data);
					if (bossInfo.isDeath)
					{
						endTime = DateTime.MinValue;
					}
					else
					{
						if (bossInfo.userId == UserManager.roleId)
						{
							startTime = bossInfo.startTime;
							endTime = bossInfo.endTime;
							teamId = FriendTeamManager.GetTeamId();
						}
						bossList.Add(bossInfo);
						isAddNew = true;
					}
				}

				CheckBossList();
				DispatchBossPushBack(userId, isAddNew);
			}
		}

		/// <summary>
		/// Rebuilds bossSelectList from the reply's level ids; a missing field leaves the list
		/// empty, and listeners are still notified.
		/// </summary>
		public static void ReqGetBossList()
		{
			Action<SpRpcResult> function = delegate (SpRpcResult result)
			{
				bossSelectList.Clear();
				if (result.Data != null && result.Data["LevelId"] != null)
				{
					uint[] levels = result.Data["LevelId"].ToUintArray();
					if (levels != null)
					{
						for (int i = 0; i < levels.Length; i++)
						{
							VirtualDreamlandTeamBossInfo info = new VirtualDreamlandTeamBossInfo();
							info.levelId = levels[i];
							info.isSelect = true;
							bossSelectList.Add(info);
						}
					}
				}
				DispatchGetSelectBossList();
			};
			SocketConnection.SendAsyncDiscRetry("c4309", null, function);
		}

		/// <summary>
		/// Requires a full team; the reply only raises OnSelectBoss with the requested level and
		/// leaves bossList to the later server push.
		/// </summary>
		public static void ReqSelectBoss(uint levelId)
		{
			if (!FriendTeamManager.IsFull())
			{
				UIManager.ShowFloatTips(LangDefined.GetText("未加入下队或小队未满,无法选择"));
				return;
			}
			Action<SpRpcResult> function = delegate (SpRpcResult result)
			{
				DispatchSelectBoss(levelId);
			};
			SpObject send = new SpTable(
				"LevelId", levelId);
			SocketConnection.SendAsyncDiscRetry("c4307", send, function);
		}

		/// <summary>
		/// Boss fights send lDef.id and the finder's uid, add one to times and always report a win.
		/// Other fights send the member order, mark every cached lineup as fought, and on a win
		/// raise levelId and copy the prizes into the result. With isSkipFight the result panel
		/// opens directly; otherwise the fight plays in a scene.
		/// </summary>
		public static void ReqFight(bool isBoos, LevelDefinition lDef, bool isSkipFight, uint userId = 0)
		{
			if (lDef == null) return;
			if (!FriendTeamManager.IsFull())
			{
				UIManager.ShowFloatTips(LangDefined.GetText("未加入下队或小队未满,无法挑战"));
				return;
			}
			Action<SpRpcResult> function = delegate (SpRpcResult result)
			{
				bool isWin = false;
				if (result.Data["IsWin"] != null)
				{
					isWin = result.Data["IsWin"].AsBoolean();
				}
				battleResultInfo = new BattleResultInfo();
				if (isBoos)
				{
					times++;
					battleResultInfo.isWin = true;
				}
				else
				{
					// Once isFight is set, cached lineups go stale after 10 seconds instead of 60.
					foreach (var item in _defenceDcit)
					{
						item.Value.isFight = true;
					}

					battleResultInfo.isWin = isWin;

					// PropertyManager.OpenGet is called before each non-boss request, and this
					// list fills the drops only on a win.
					List<ItemGetInfo> prizeList = PropertyManager.GetAllList();
					if (isWin)
					{
						battleResultInfo.sceneType = 64;
						levelId += 1;

						if (prizeList != null)
						{
							for (int i = 0; i < prizeList.Count; i++)
							{
								DuplicateDropBoxInfo _DuplicateDropBoxInfo = new DuplicateDropBoxInfo();
								ItemGetInfo info = prizeList[i];
								_DuplicateDropBoxInfo.count = (int)info.count;
								_DuplicateDropBoxInfo.id = info.id;
								_DuplicateDropBoxInfo.propertyType = info.type;
								battleResultInfo.drops.Add(_DuplicateDropBoxInfo);
							}
						}
					}
				}

				if (isSkipFight)
				{
					if (!isBoos)
					{
						HotAdventureResultPanel.SetTempAnnulus(64, FriendTeamManager.InviteMax);
					}
					FightManager.RemoveLookFight();
					UIManager.ShowModule("AdventureResultPanel", battleResultInfo);
					UIManager.HideModule("FightSettingPanel2", true);
				}
				else
				{
					SceneFightInfo sceneFightInfo = new SceneFightInfo();
					sceneFightInfo.fightWayType = 64;
					sceneFightInfo.sceneDef = SceneDefined.GetInstance().GetSceneFightDefinition(lDef.bgPreview);
					if (!isBoos)
					{
						sceneFightInfo.annulus = FriendTeamManager.InviteMax;
					}
					// Falls back to a random scene when lDef.bgPreview has no scene definition.
					if (sceneFightInfo.sceneDef == null)
					{
						sceneFightInfo.sceneDef = SceneDefined.GetInstance().GetRandomSceneFightDefinition();
					}
					FightManager.LookFight(sceneFightInfo);
				}
				DispatchFightFinish(battleResultInfo);
			};
			List<SpObject> arr = new List<SpObject>();
			if (!isBoos)
			{
				for (int i = 0; i < _posList.Count; i++)
				{
					SpObject posObj = new SpObject();
					posObj.Insert("UserId", _posList[i]);
					// PosId is 1-based.
					posObj.Insert("PosId", i + 1);
					arr.Add(posObj);
				}
			}

			// Called before sending; the skip path in the reply handler calls RemoveLookFight.
			FightManager.AddLookFight();
			if (isBoos)
			{
				SocketConnection.SendAsyncDiscRetry("c4306", new SpTable(
					"LevelId", lDef.id,
					"IsBoss", isBoos,
					"Uid", userId), function);
			}
			else
			{
				PropertyManager.OpenGet();
				SocketConnection.SendAsyncDiscRetry("c4306", new SpTable(
					"LevelId", lDef.id,
					"IsBoss", isBoos,
					"PosList", new SpList<SpObject>(arr)), function);
			}
		}

		/// <summary>
		/// Each Dispatch helper raises its event only when a listener is attached.
		/// </summary>
		static void DispatchInitBack()
		{
			if (OnInitBack != null)
			{
				OnInitBack();
			}
		}

		static void DispatchFightFinish(BattleResultInfo info)
		{
			if (OnFightFinish != null)
			{
				OnFightFinish(info);
			}
		}

		static void DispatchSelectBoss(uint levelId)
		{
			if (OnSelectBoss != null)
			{
				OnSelectBoss(levelId);
			}
		}

		static void DispatchGetSelectBossList()
		{
			if (OnGetSelectBossList != null)
			{
				OnGetSelectBossList();
			}
		}

		static void DispatchBossPushBack(uint userId, bool isAddNew)
		{
			if (OnBossPushBack != null)
			{
				OnBossPushBack(userId, isAddNew);
			}
		}

		static void DispatchDefenceInfoBack(ArenaDefenceInfo info)
		{
			if (OnDefenceInfoBack != null)
			{
				OnDefenceInfoBack(info);
			}
		}

		static void DispatchBossChange()
		{
			if (OnBossChange != null)
			{
				OnBossChange();
			}
		}
	}
}
