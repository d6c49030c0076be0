/*
 * Keeps the client-side state for a team level mode and talks to the server for it: level windows,
 * a room of players, each player's saved formations, a team placement list, kits placed on map
 * boxes, and shared strategies. Public Req methods check that the mode is open, send a request
 * with SocketConnection, and change the static fields only in the success callback before calling
 * the matching Dispatch method, which invokes its event if anyone subscribed. ReqInit must run
 * first: its callback calls Clear, loads the saved state, and registers the server push and
 * time-reset listeners, which LoginOut removes again. The temp hero and pet lists are the editing
 * buffer for the three formations that ReqSaveFight sends.
 */
using System.Collections.Generic;
using System;
using Qingame.Sproto;
using Qingame.Utils;
using Dalnoro.App.Arena;
using Dalnoro.App.Fight;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.App.Net;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using UnityEngine;

namespace Dalnoro.App.Gear
{
	public static class GearManager
	{
		/// <summary>
		/// Filled by ReqInit with fixed values for keys 1 to 4; the map stays empty until ReqInit
		/// runs.
		/// </summary>
		public static Dictionary<int, int> StraightDirection = new Dictionary<int, int>();

		public static Dictionary<int, int> ObliqueDirection = new Dictionary<int, int>();

		/// <summary>
		/// Localised labels for score parts, keyed 1 to 4 and filled by ReqInit.
		/// </summary>
		public static Dictionary<int, string> ScoreName = new Dictionary<int, string>();

		/// <summary>
		/// Id of the level the team and kits belong to; CheckSave moves it to the current level and
		/// wipes both lists when the level changes, and 0 means nothing is saved yet.
		/// </summary>
		public static uint saveLevelId;

		/// <summary>
		/// Best score seen; ReqSaveScore only ever raises it, and ReqInit sets it from the server.
		/// </summary>
		public static long maxScore;

		/// <summary>
		/// Uid of the room the player is in, or 0 when in none; many requests return early on 0.
		/// </summary>
		public static uint roomUid;

		public static GearRoomInfo roomInfo;

		/// <summary>
		/// Creation time of the player's own room, used for the create and dissolve cooldowns;
		/// DateTime.MinValue means no cooldown applies.
		/// </summary>
		public static DateTime roomTime;

		/// <summary>
		/// When the player joined the current room; used for the exit cooldown and only moved
		/// forward by ReqGetRoomInfo.
		/// </summary>
		public static DateTime joinTime;

		/// <summary>
		/// Room browser list from an unfiltered ReqGetRoomInfo; null until first loaded and reset
		/// to null on level change and logout.
		/// </summary>
		public static List<GearRoomInfo> roomList;

		public static List<GearRoomInfo> searchRoomList;

		public static DateTime refreshRoomTime;

		/// <summary>
		/// Pending join requests for the leader's room; null means not loaded yet, which lets
		/// ReqGetRoomInfo decide whether to fetch it.
		/// </summary>
		public static List<GearRoomUserInfo> applyList;

		/// <summary>
		/// Set when a join request arrives or the loaded list has entries; cleared when the list is
		/// emptied by handling or when the room is left.
		/// </summary>
		public static bool applyRed = false;

		public static bool applyChange = false;

		public static uint difficultId;

		/// <summary>
		/// Formation id the player last shared to the room, copied onto their room entry when the
		/// room is created or a fight is saved.
		/// </summary>
		public static int shareType;

		/// <summary>
		/// Saved team placement, sorted by boxId with pos 1..n after ReqInit; it is only replaced
		/// with temporaryList after the server accepts ReqSaveTeam.
		/// </summary>
		public static List<GearTeamInfo> teamList = new List<GearTeamInfo>();

		/// <summary>
		/// Working copy of the team that ReqSaveTeam sends; ReqSaveScore rebuilds it from teamList.
		/// </summary>
		public static List<GearTeamInfo> temporaryList = new List<GearTeamInfo>();

		public static List<GearKitsInfo> kitsList = new List<GearKitsInfo>();

		/// <summary>
		/// Level id of the last started fight; ReqSaveScore refuses once the current level id is
		/// greater than it, and 0 disables that check.
		/// </summary>
		public static uint fightLevelId;

		public static uint MaxRoom = 3u;

		/// <summary>
		/// Number of formations; the buffers below hold 6 hero slots and 1 pet slot per formation.
		/// </summary>
		public static int GroupNum = 3;

		/// <summary>
		/// Flat hero buffer, formation i using slots i*6 to i*6+5; ReqInit fills it with 18 nulls
		/// so index writes work.
		/// </summary>
		public static List<HeroInfo> tempHeroList = new List<HeroInfo>(6 * GroupNum);

		public static List<PetNewInfo> tempPetInfo = new List<PetNewInfo>(GroupNum);

		/// <summary>
		/// Formation ids in slot order; the position of an id in this list picks its slice in
		/// tempHeroList and tempPetInfo.
		/// </summary>
		public static List<int> formationIds = new List<int>()
		{
			81,
			82,
			83
		};

		public static bool isInit = false;

		private static List<ItemGetInfo> _getInfos;

		/// <summary>
		/// Cached defence formations of room members; OnDefenceInfoBack keeps at most one entry per
		/// user.
		/// </summary>
		private static List<ArenaDefenceInfo> _roomFightList = new List<ArenaDefenceInfo>();

		public static Action OnSaveScore;

		public static Action OnInitBack;

		public static Action OnLevelOver;

		public static Action OnSaveFightPush;

		public static Action OnAddRoomPush;

		public static Action OnPutRoomPush;

		public static Action OnCreateRoom;

		public static Action OnPutRoom;

		public static Action<uint> OnOutRoom;

		public static Action<uint> OnDifficultSelect;

		public static Action<uint> OnApplyHandle;

		public static Action<uint> OnApplyRoom;

		public static Action<uint, uint> OnGetRoom;

		public static Action OnGetApplyList;

		public static Action OnSaveFight;

		public static Action OnSaveTeam;

		public static Action OnSaveKits;

		public static Action<uint> OnRoomFightBack;

		public static Action<uint> OnApplyRoomBack;

		public static Action OnPlay;

		public static Action OnSaveShared;

		public static Action OnGetShared;

		public static Action OnDeleteShared;

		public static Dictionary<uint, GearSharedInfo> sharedDict = new Dictionary<uint, GearSharedInfo>();

		private static DateTime _sharedTime = DateTime.MinValue;

		/// <summary>
		/// True when more than 5 seconds have passed since the last shared list arrived, and always
		/// true before the first fetch because _sharedTime starts at DateTime.MinValue.
		/// </summary>
		public static bool isGetShared
		{
			get
			{
				return (TimeManager.GetServerLocalDateTime() - _sharedTime).TotalSeconds > 5.0;
			}
		}

		public static bool isShared = false;

		public static int MaxShared = 2;

		/// <summary>
		/// Returns the kit placed on the given box, or null; ReqSaveKits keeps at most one kit per
		/// box.
		/// </summary>
		public static GearKitsInfo GetKitsByBoxId(uint boxId)
		{
			return kitsList.Find((GearKitsInfo p) => p.boxId == boxId);
		}

		/// <summary>
		/// The mode is open only if the function unlock passes and a level window contains the
		/// server time; flag controls whether tips are shown on failure.
		/// </summary>
		public static bool IsOpen(bool flag = true)
		{
			if (!LevelOpenVerify.IsOpen(FuncFixedId.GearTheCross, flag))
			{
				return false;
			}
			if (GetNowLevelDef() == null)
			{
				if (flag)
				{
					UIManager.ShowFloatTips(LangDefined.GetText("当前没有可开启关卡"));
				}
				return false;
			}
			return true;
		}

		public static GearLevelDefinition GetNowLevelDef()
		{
			return GetNowLevelDefByTime(TimeManager.GetServerLocalDateTime());
		}

		/// <summary>
		/// Scans levelList in order and returns the first level whose inclusive start-to-end window
		/// holds the time, so with overlapping windows the earlier entry wins; null when none
		/// match.
		/// </summary>
		private static GearLevelDefinition GetNowLevelDefByTime(DateTime time)
		{
			List<GearLevelDefinition> levelList = GearDefined.GetInstance().levelList;
			for (int i = 0; i < levelList.Count; i++)
			{
				var gearLevelDefinition = levelList[i];
				if (gearLevelDefinition.startTime <= time && time <= gearLevelDefinition.endTime)
				{
					return gearLevelDefinition;
				}
			}
			return null;
		}

		/// <summary>
		/// Looks the user up among the current room's members; null when not in a room or the user
		/// is not a member.
		/// </summary>
		public static GearRoomUserInfo GetRoomUserInfo(uint userId)
		{
			if (roomInfo != null)
			{
				return roomInfo.list.Find((GearRoomUserInfo p) => p.userId == userId);
			}
			return null;
		}

		public static ArenaDefenceInfo GetFormation(GearTeamInfo teamInfo, bool isReq)
		{
			return GetFormation(teamInfo.userId, teamInfo.fightType, isReq);
		}

		/// <summary>
		/// Looks in the cache for the user's formation of that fight type; with isReq a miss also
		/// asks the formation handler to fetch it, and the answer arrives later through
		/// OnDefenceInfoBack, so this call still returns null.
		/// </summary>
		public static ArenaDefenceInfo GetFormation(uint userId, int fightType, bool isReq)
		{
			ArenaDefenceInfo f = _roomFightList.Find((ArenaDefenceInfo p) => p.userId == userId && p.fightWayType == fightType);
			if (isReq && f == null)
			{
				FightManager.formationHandler.RequestOpponentDefenseInfo(userId, string.Empty, fightType);
			}
			return f;
		}

		/// <summary>
		/// A team counts as saved only with at least 3 entries, each with a user and a fight type
		/// set.
		/// </summary>
		public static bool IsTeamSave()
		{
			if (teamList.Count < 3)
			{
				return false;
			}
			for (int j = 0; j < teamList.Count; j++)
			{
				if (teamList[j].userId == 0 || teamList[j].fightType == 0)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Every entry must be the player or a current room member; an empty teamList passes, and
		/// with no room any teammate entry fails.
		/// </summary>
		public static bool IsTeamComplete()
		{
			for (int i = 0; i < teamList.Count; i++)
			{
				if (teamList[i].userId != UserManager.roleId && GetRoomUserInfo(teamList[i].userId) == null)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// For each skill in use, the owned item count must cover every entry that uses it; for
		/// example skill 5 on two entries with 1 owned returns false.
		/// </summary>
		public static bool IsTeamSkill()
		{
			for (int j = 0; j < teamList.Count; j++)
			{
				GearTeamInfo item = teamList[j];
				if (item.skillId != 0)
				{
					List<GearTeamInfo> sameSkillTeams = teamList.FindAll((GearTeamInfo p) => p.skillId == item.skillId);
					if (ItemManager.GetItemCount(item.skillId) < sameSkillTeams.Count)
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Clear resets the session fields, then this also drops the loaded lists and the defence
		/// cache and removes every listener ReqInit added.
		/// </summary>
		public static void LoginOut()
		{
			Clear();
			isInit = false;
			applyList = null;
			roomList = null;
			searchRoomList = null;
			_roomFightList.Clear();
			SocketConnection.RemoveCommandListener("c2247", ServerAddRoomPush);
			SocketConnection.RemoveCommandListener("c2248", ServerPutRoomPush);
			SocketConnection.RemoveCommandListener("c2249", ServerSaveFightPush);
			SocketConnection.RemoveCommandListener("c2250", ApplyRoomPush);
			FightManager.formationHandler.OnDefenceInfoBack -= OnDefenceInfoBack;
			TimeManager.RemoveTimeResetListener(TimeResetListener);
			fightLevelId = 0u;
		}

		/// <summary>
		/// Resets per-session state and ends any gear fight; applyList, roomList, temporaryList and
		/// the listeners are left alone, and pending shared award display is cancelled.
		/// </summary>
		public static void Clear()
		{
			_sharedTime = DateTime.MinValue;
			applyRed = false;
			applyChange = false;
			shareType = 0;
			saveLevelId = 0u;
			maxScore = 0L;
			roomUid = 0u;
			roomInfo = null;
			difficultId = 0u;
			teamList.Clear();
			kitsList.Clear();
			roomTime = DateTime.MinValue;
			joinTime = DateTime.MinValue;
			refreshRoomTime = DateTime.MinValue;
			GearFightManager.ToOver();
			isShared = false;
			sharedDict.Clear();
			Qingame.Utils.Tick.RemoveTimeoutInvoke(ShowSharedAward);
		}

		/// <summary>
		/// No score or data goes in the request; the callback works only on local state.
		/// </summary>
		public static void ReqSaveScore(long score)
		{
			if (!IsOpen(true))
			{
				return;
			}
			GearLevelDefinition nowLevelDef = GetNowLevelDef();
			// Once a fight has started, a newer level id means that round is over, so the save is
			// refused.
			if (nowLevelDef == null || (fightLevelId != 0u && nowLevelDef.id > fightLevelId))
			{
				UIManager.ShowFloatTips(LangDefined.GetText("本轮机关破阵已结束"));
				return;
			}
			// Example of the skill check: with 2 of a skill owned and three entries using it, the
			// first two see 0 and 1 earlier matches in temporaryList and keep it, and the third
			// sees 2, which is not less than 2, so its skill is cleared.
			Action<SpRpcResult> callback = delegate (SpRpcResult result)
			{
				if (score > maxScore)
				{
					maxScore = score;
				}
				GearLevelDefinition currentLevelDef = GetNowLevelDef();
				// The team is only checked when it still belongs to the current level; otherwise
				// it is left as is.
				if (currentLevelDef != null && currentLevelDef.id == saveLevelId)
				{
					temporaryList.Clear();
					bool needsResave = false;
					// The team is copied into temporaryList. A skill beyond the owned item count
					// is cleared, and needsResave marks that the team must be saved again.
					for (int j = 0; j < teamList.Count; j++)
					{
						var item = new GearTeamInfo();
						GearTeamInfo.CopyTo(teamList[j], item);
						// If a teammate has left the room or changed fight type, checking stops
						// and no re-save is made, even if an earlier slot had already set needsResave.
						if (item.userId != UserManager.roleId)
						{
							GearRoomUserInfo roomUserInfo = GetRoomUserInfo(item.userId);
							if (roomUserInfo == null || roomUserInfo.fightType != item.fightType)
							{
								needsResave = false;
								break;
							}
						}
						if (item.skillId != 0)
						{
							List<GearTeamInfo> sameSkillTeams = temporaryList.FindAll((GearTeamInfo p) => p.skillId == item.skillId);
							if (ItemManager.GetItemCount(item.skillId) > sameSkillTeams.Count)
							{
								temporaryList.Add(item);
							}
							else
							{
								item.skillId = 0u;
								temporaryList.Add(item);
								needsResave = true;
							}
						}
						else
						{
							temporaryList.Add(item);
						}
					}
					if (needsResave)
					{
						ReqSaveTeam();
					}
				}
				DispatchSaveScore();
			};
			SocketConnection.SendAsyncDiscRetry("c4396", null, callback, null);
		}

		/// <summary>
		/// Unlike IsTeamSkill this counts uses in temporaryList, so it checks the team against the
		/// copy last built by ReqSaveScore or the UI.
		/// </summary>
		public static bool TeamSkillHas()
		{
			for (int j = 0; j < teamList.Count; j++)
			{
				GearTeamInfo item = teamList[j];
				if (item.skillId != 0)
				{
					List<GearTeamInfo> sameSkillTeams = temporaryList.FindAll((GearTeamInfo p) => p.skillId == item.skillId);
					if (ItemManager.GetItemCount(item.skillId) < sameSkillTeams.Count)
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// IsOpen(false) keeps this quiet, since it also runs from the time reset listener.
		/// </summary>
		public static void ReqInit()
		{
			if (!IsOpen(false))
			{
				return;
			}
			StraightDirection[1] = 90;
			StraightDirection[2] = 0;
			StraightDirection[3] = -90;
			StraightDirection[4] = 180;
			ObliqueDirection[1] = 135;
			ObliqueDirection[2] = 45;
			ObliqueDirection[3] = -135;
			ObliqueDirection[4] = -45;
			ScoreName[1] = LangDefined.GetText("击杀敌人积分");
			ScoreName[2] = LangDefined.GetText("获得宝箱积分");
			ScoreName[3] = LangDefined.GetText("剩余锦囊积分");
			ScoreName[4] = LangDefined.GetText("剩余回合积分");
			// The buffers are rebuilt with nulls before the request so slot indexes 0..17 and 0..2
			// are valid even if the request fails.
			tempHeroList.Clear();
			for (int j = 0; j < GroupNum * 6; j++)
			{
				tempHeroList.Add(null);
			}
			tempPetInfo.Clear();
			for (int k = 0; k < GroupNum; k++)
			{
				tempPetInfo.Add(null);
			}
			Action<SpRpcResult> callback = delegate (SpRpcResult result)
			{
				// Clear runs first so only fields present in the response carry values; a missing
				// field stays at its reset value.
				Clear();
				isInit = true;
				if (result.Data["MaxScore"] != null)
				{
					maxScore = result.Data["MaxScore"].AsLong();
				}
				if (result.Data["Uid"] != null)
				{
					roomUid = result.Data["Uid"].AsUint();
				}
				if (result.Data["DifficultId"] != null)
				{
					difficultId = result.Data["DifficultId"].AsUint();
				}
				if (result.Data["CreateTime"] != null)
				{
					roomTime = TimeUtil.ToServerLocalDateTime(result.Data["CreateTime"].AsLong());
				}
				if (result.Data["JoinTime"] != null)
				{
					joinTime = TimeUtil.ToServerLocalDateTime(result.Data["JoinTime"].AsLong());
				}
				if (result.Data["RefreshTime"] != null)
				{
					refreshRoomTime = TimeUtil.ToServerLocalDateTime(result.Data["RefreshTime"].AsLong());
				}
				if (result.Data["SaveLevelId"] != null)
				{
					saveLevelId = result.Data["SaveLevelId"].AsUint();
				}
				if (result.Data["FightType"] != null)
				{
					shareType = result.Data["FightType"].AsInt();
				}
				if (result.Data["Shared"] != null)
				{
					isShared = result.Data["Shared"].AsBoolean();
				}
				if (result.Data["TeamList"] != null)
				{
					SpObject[] spObjectArray = SpUtil.ToSpObjectArray(result.Data["TeamList"]);
					if (spObjectArray != null)
					{
						for (int k = 0; k < spObjectArray.Length; k++)
						{
							SpObject spObject = spObjectArray[k];
							// Rows without a Pos are skipped.
							if (spObject["Pos"] != null)
							{
								GearTeamInfo item = GearTeamInfo.Create(spObject);
								teamList.Add(item);
							}
						}
					}
					// Sorted by boxId ascending, then pos is renumbered from 1, so server Pos
					// values are not kept as pos.
					teamList.Sort(TeamListSort);
					for (int m = 0; m < teamList.Count; m++)
					{
						teamList[m].pos = m + 1;
					}
				}
				if (result.Data["KitsList"] != null)
				{
					SpObject[] kitsArray = SpUtil.ToSpObjectArray(result.Data["KitsList"]);
					if (kitsArray != null)
					{
						for (int n = 0; n < kitsArray.Length; n++)
						{
							SpObject kitsObject = kitsArray[n];
							if (kitsObject["BoxId"] != null)
							{
								GearKitsInfo kitsInfo = GearKitsInfo.Create(kitsObject);
								kitsList.Add(kitsInfo);
							}
						}
					}
				}
				// If the saved level differs from the current one, the team and kits just loaded
				// are cleared here.
				CheckSave();
				// Each listener is removed before it is added so a repeated ReqInit does not
				// register handlers twice.
				SocketConnection.RemoveCommandListener("c2247", ServerAddRoomPush);
				SocketConnection.RemoveCommandListener("c2248", ServerPutRoomPush);
				SocketConnection.RemoveCommandListener("c2249", ServerSaveFightPush);
				SocketConnection.RemoveCommandListener("c2250", ApplyRoomPush);
				SocketConnection.AddCommandListener("c2247", ServerAddRoomPush);
				SocketConnection.AddCommandListener("c2248", ServerPutRoomPush);
				SocketConnection.AddCommandListener("c2249", ServerSaveFightPush);
				SocketConnection.AddCommandListener("c2250", ApplyRoomPush);
				TimeManager.RemoveTimeResetListener(TimeResetListener);
				TimeManager.AddTimeResetListener(TimeResetListener);
				FightManager.formationHandler.OnDefenceInfoBack -= OnDefenceInfoBack;
				FightManager.formationHandler.OnDefenceInfoBack += OnDefenceInfoBack;
				DispatchInitBack();
			};
			SocketConnection.SendAsyncDiscRetry("c4385", null, callback, null);
		}

		/// <summary>
		/// Compares the level active one hour before now with the one active one hour after; for
		/// example if a level ends in 30 minutes, before is that level and after is null, so the
		/// fight ends and level over is sent without a new init.
		/// </summary>
		private static void TimeResetListener(TimeResetType obj)
		{
			if (LevelOpenVerify.IsOpen(FuncFixedId.GearTheCross, false))
			{
				DateTime serverLocalDateTime = TimeManager.GetServerLocalDateTime();
				DateTime time = serverLocalDateTime.AddHours(1.0);
				serverLocalDateTime = serverLocalDateTime.AddHours(-1.0);
				GearLevelDefinition levelDefBefore = GetNowLevelDefByTime(serverLocalDateTime);
				GearLevelDefinition levelDefAfter = GetNowLevelDefByTime(time);
				// The two are compared as references, so any change of level definition object
				// counts as a change.
				if ((object)levelDefBefore != levelDefAfter)
				{
					GearFightManager.ToOver();
					roomList = null;
					applyList = null;
					DispatchLevelOver();
					if (levelDefAfter != null)
					{
						ReqInit();
					}
				}
			}
		}

		/// <summary>
		/// Sorts ascending by boxId; equal boxIds return -1 rather than 0.
		/// </summary>
		private static int TeamListSort(GearTeamInfo x, GearTeamInfo y)
		{
			if (x.boxId > y.boxId)
			{
				return 1;
			}
			return -1;
		}

		/// <summary>
		/// Returns false when no level is open, true when the saved level is current, and on a
		/// level change returns true only if nothing was saved before; for example saveLevelId 0
		/// and current 7 returns true and sets 7, while saved 6 and current 7 returns false; both
		/// lists are cleared on any change.
		/// </summary>
		public static bool CheckSave()
		{
			GearLevelDefinition nowLevelDef = GetNowLevelDef();
			if (nowLevelDef == null)
			{
				saveLevelId = 0u;
				kitsList.Clear();
				teamList.Clear();
				return false;
			}
			if (nowLevelDef.id != saveLevelId)
			{
				bool result = saveLevelId == 0;
				saveLevelId = nowLevelDef.id;
				kitsList.Clear();
				teamList.Clear();
				return result;
			}
			return true;
		}

		/// <summary>
		/// Server push for a new join request; the list itself is not reloaded here, only the flags
		/// are raised.
		/// </summary>
		private static void ApplyRoomPush(SpRpcResult obj)
		{
			if (obj.Data["UserId"] != null)
			{
				applyRed = true;
				applyChange = true;
				DispatchApplyRoomBack(obj.Data["UserId"].AsUint());
			}
		}

		/// <summary>
		/// Handles answers to the GetFormation requests; info for users outside the room or with a
		/// fight type not in formationIds is ignored.
		/// </summary>
		private static void OnDefenceInfoBack(ArenaDefenceInfo info)
		{
			if (info == null)
			{
				return;
			}
			GearRoomUserInfo roomUserInfo = GetRoomUserInfo(info.userId);
			if (roomUserInfo == null || !formationIds.Contains(roomUserInfo.fightType))
			{
				return;
			}
			// All earlier entries of this user are dropped, whatever their fight type, before the
			// new one is stored.
			_roomFightList.RemoveAll((ArenaDefenceInfo p) => p.userId == info.userId);
			_roomFightList.Add(info);
			DispatchRoomFightBack(roomUserInfo.userId);
		}

		/// <summary>
		/// Server push when a member changes the formation they share; unknown users and pushes
		/// with no room loaded are ignored.
		/// </summary>
		private static void ServerSaveFightPush(SpRpcResult obj)
		{
			if (obj.Data["UserId"] != null && obj.Data["ShareType"] != null && roomInfo != null)
			{
				uint userId = obj.Data["UserId"].AsUint();
				GearRoomUserInfo gearRoomUserInfo = roomInfo.list.Find((GearRoomUserInfo p) => p.userId == userId);
				if (gearRoomUserInfo != null)
				{
					gearRoomUserInfo.fightType = obj.Data["ShareType"].AsInt();
					DispatchSaveFightPush();
				}
			}
		}

		/// <summary>
		/// Server push when someone leaves: if it is the player, or Dis is 1, all room state is
		/// cleared; otherwise only that member is removed from roomInfo.
		/// </summary>
		private static void ServerPutRoomPush(SpRpcResult obj)
		{
			if (obj.Data["UserId"] != null)
			{
				uint userId = obj.Data["UserId"].AsUint();
				if (userId == UserManager.roleId)
				{
					roomInfo = null;
					isShared = false;
					sharedDict.Clear();
					roomUid = 0u;
					applyRed = false;
					applyChange = false;
				}
				else if (obj.Data["Dis"] != null ? (obj.Data["Dis"].AsInt() == 1) : false)
				{
					roomInfo = null;
					isShared = false;
					sharedDict.Clear();
					roomUid = 0u;
					applyRed = false;
					applyChange = false;
				}
				else if (roomInfo != null)
				{
					GearRoomUserInfo gearRoomUserInfo = roomInfo.list.Find((GearRoomUserInfo p) => p.userId == userId);
					if (gearRoomUserInfo != null)
					{
						roomInfo.list.Remove(gearRoomUserInfo);
					}
				}
				DispatchPutRoomPush();
			}
		}

		/// <summary>
		/// Server push for a join; it is taken only for the player's own room or when the player
		/// has none, in which case the pushed uid becomes roomUid.
		/// </summary>
		private static void ServerAddRoomPush(SpRpcResult obj)
		{
			if (obj.Data["Uid"] != null)
			{
				uint uid = obj.Data["Uid"].AsUint();
				if (uid == roomUid || roomUid == 0)
				{
					roomUid = uid;
					if (obj.Data["UserId"] != null && obj.Data["UserId"].AsUint() == UserManager.roleId)
					{
						joinTime = TimeManager.GetServerLocalDateTime();
					}
					if (roomList != null)
					{
						GearRoomInfo gearRoomInfo = roomList.Find((GearRoomInfo p) => p.uid == roomUid);
						if (gearRoomInfo != null)
						{
							// The join is settled, so the browser entry no longer shows as
							// applied.
							gearRoomInfo.isApply = false;
						}
					}
					// Fetches the full room so roomInfo is rebuilt from the server.
					ReqGetRoomInfo(roomUid, 0u, false);
					DispatchAddRoomPush();
				}
			}
		}

		public static void ReqCreateRoom()
		{
			// The cooldown runs from roomTime; with roomTime at DateTime.MinValue the elapsed time
			// is huge and creation is allowed.
			if ((TimeManager.GetServerLocalDateTime() - roomTime).TotalSeconds <= (double)HotProjectDefined.gearCreateRoomCD)
			{
				UIManager.ShowFloatTips(LangDefined.GetText("冷却中,无法创建"));
				return;
			}
			if (!IsOpen(true))
			{
				return;
			}
			// Nothing is sent when the player is already in a room.
			if (roomUid == 0)
			{
				Action<SpRpcResult> callback = delegate (SpRpcResult result)
				{
					// The room is built locally with the player as its only member and role 0,
					// without fetching it; Dispatch still runs when Uid is missing.
					if (result.Data["Uid"] != null)
					{
						applyRed = false;
						applyChange = false;
						roomUid = result.Data["Uid"].AsUint();
						GearRoomUserInfo gearRoomUserInfo = GearRoomUserInfo.CreateByMy();
						gearRoomUserInfo.fightType = shareType;
						gearRoomUserInfo.role = 0;
						roomInfo = new GearRoomInfo();
						roomInfo.list.Add(gearRoomUserInfo);
						roomInfo.uid = roomUid;
						if (result.Data["Time"] != null)
						{
							gearRoomUserInfo.time = TimeUtil.ToServerLocalDateTime(result.Data["Time"].AsLong());
						}
						else
						{
							gearRoomUserInfo.time = TimeManager.GetServerLocalDateTime();
						}
						roomTime = gearRoomUserInfo.time;
					}
					DispatchCreateRoom();
				};
				SocketConnection.SendAsyncDiscRetry("c4375", null, callback, null);
			}
		}

		/// <summary>
		/// A leader leaving dissolves the room and a member leaving exits it, each with its own
		/// cooldown; with no roomInfo or no own entry no cooldown is checked.
		/// </summary>
		public static void ReqPutRoom()
		{
			if (roomUid == 0)
			{
				return;
			}
			if (!IsOpen(true))
			{
				return;
			}
			if (roomInfo != null)
			{
				GearRoomUserInfo gearRoomUserInfo = roomInfo.list.Find((GearRoomUserInfo p) => p.userId == UserManager.roleId);
				if (gearRoomUserInfo != null)
				{
					if (gearRoomUserInfo.isLeader)
					{
						// Example: dissolve cooldown 300 and 120 seconds since roomTime gives 120
						// <= 300, so the tip shows the remaining 180 seconds.
						long elapsedSeconds = (long)(TimeManager.GetServerLocalDateTime() - roomTime).TotalSeconds;
						if (elapsedSeconds <= (long)HotProjectDefined.gearDissolveRoomCD)
						{
							UIManager.ShowFloatTips(string.Format(LangDefined.GetText("{0}后才能解散房间"), TimeUtil.GetShortDesOffsetString((int)((long)HotProjectDefined.gearDissolveRoomCD - elapsedSeconds))));
							return;
						}
					}
					else
					{
						long elapsedSeconds = (long)(TimeManager.GetServerLocalDateTime() - joinTime).TotalSeconds;
						if (elapsedSeconds <= (long)HotProjectDefined.gearExitRoomCD)
						{
							UIManager.ShowFloatTips(string.Format(LangDefined.GetText("{0}后才能退出房间"), TimeUtil.GetShortDesOffsetString((int)((long)HotProjectDefined.gearExitRoomCD - elapsedSeconds))));
							return;
						}
					}
				}
			}
			Action<SpRpcResult> callback = delegate (SpRpcResult result)
			{
				roomUid = 0u;
				roomInfo = null;
				isShared = false;
				sharedDict.Clear();
				applyRed = false;
				applyChange = false;
				DispatchPutRoom();
			};
			SocketConnection.SendAsyncDiscRetry("c4376", null, callback, null);
		}

		/// <summary>
		/// Removes another member from the player's room; after success the apply list is reloaded,
		/// which can fill the freed place.
		/// </summary>
		public static void RegOutRoom(uint userId)
		{
			if (roomUid == 0)
			{
				return;
			}
			if (!IsOpen(true))
			{
				return;
			}
			SpTable send = new SpTable("UserId", userId);
			Action<SpRpcResult> callback = delegate (SpRpcResult result)
			{
				if (roomInfo != null)
				{
					GearRoomUserInfo roomUserInfo = GetRoomUserInfo(userId);
					if (roomUserInfo != null)
					{
						roomInfo.list.Remove(roomUserInfo);
					}
				}
				ReqGetApplyList();
				DispatchOutRoom(userId);
			};
			SocketConnection.SendAsyncDiscRetry("c4418", send, callback, null);
		}

		public static void ReqDifficultSelect(uint id)
		{
			if (!IsOpen(true))
			{
				return;
			}
			// difficultId changes only after the server accepts.
			SpTable send = new SpTable("DifficultId", id);
			Action<SpRpcResult> callback = delegate
			{
				difficultId = id;
				DispatchDifficultSelect(id);
			};
			SocketConnection.SendAsyncDiscRetry("c4388", send, callback, null);
		}

		/// <summary>
		/// Accepts (v true) or rejects a join request; error 437803 is added to the ignore list
		/// before sending and removed in both callbacks, so the generic error handling does not
		/// show it for this request.
		/// </summary>
		public static void ReqApplyHandle(GearRoomUserInfo info, bool v)
		{
			if (info == null)
			{
				return;
			}
			if (!IsOpen(true))
			{
				return;
			}
			SpTable send = new SpTable("UserId", info.userId, "IsAgree", v);
			Action<SpRpcResult> callback = delegate
			{
				SocketConnection.RemoveIgnoreError(437803);
				if (applyList != null)
				{
					// The handled request leaves the pending list; once it is empty the red flag
					// goes off.
					applyList.Remove(info);
					if (applyList.Count <= 0)
					{
						applyRed = false;
					}
				}
				DispatchApplyHandle(info.userId);
			};
			// An agree that fails, expired (437803) or not, is retried once as a reject.
			Action<SpRpcResult> errorCallback = delegate (SpRpcResult result)
			{
				SocketConnection.RemoveIgnoreError(437803);
				if (v)
				{
					ReqApplyHandle(info, false);
				}
				if (result.Error == 437803)
				{
					UIManager.ShowFloatTips(LangDefined.GetText("申请已无效"));
				}
			};
			SocketConnection.AddIgnoreError(437803);
			SocketConnection.SendAsyncDiscRetry("c4378", send, callback, errorCallback);
		}

		/// <summary>
		/// Applies to join a room; error 437702 is ignored for this request and reported with its
		/// own tip, and isApply is set only on success.
		/// </summary>
		public static void ReqApplyRoom(GearRoomInfo info)
		{
			if (info == null)
			{
				return;
			}
			if (!IsOpen(true))
			{
				return;
			}
			SpTable send = new SpTable("Uid", info.uid);
			Action<SpRpcResult> callback = delegate
			{
				info.isApply = true;
				UIManager.ShowFloatTips(LangDefined.GetText("申请已发送"));
				SocketConnection.RemoveIgnoreError(437702);
				DispatchApplyRoom(info.uid);
			};
			Action<SpRpcResult> errorCallback = delegate (SpRpcResult result)
			{
				if (result.Error == 437702)
				{
					UIManager.ShowFloatTips(LangDefined.GetText("已申请过,不能再申请"));
				}
				SocketConnection.RemoveIgnoreError(437702);
			};
			SocketConnection.AddIgnoreError(437702);
			SocketConnection.SendAsyncDiscRetry("c4377", send, callback, errorCallback);
		}

		/// <summary>
		/// Three modes: getUid set loads one room into roomInfo when it matches, userId set
		/// searches rooms of that user into searchRoomList, and both 0 refreshes roomList.
		/// </summary>
		public static void ReqGetRoomInfo(uint getUid = 0, uint userId = 0, bool isRefresh = false)
		{
			Action<SpRpcResult> callback = delegate (SpRpcResult result)
			{
				if (getUid == 0 && userId == 0)
				{
					refreshRoomTime = TimeManager.GetServerLocalDateTime();
					if (roomList == null)
					{
						roomList = new List<GearRoomInfo>();
					}
				}
				// The response has one row per room member; rows of one room must be next to each
				// other, since a new GearRoomInfo starts whenever the Uid differs from the
				// previous row.
				SpObject[] spObjectArray = result.Data.ToArray();
				if (spObjectArray != null)
				{
					GearRoomInfo gearRoomInfo = null;
					for (int i = 0; i < spObjectArray.Length; i++)
					{
						SpObject spObject = spObjectArray[i];
						if (spObject["Uid"] != null)
						{
							uint uid = spObject["Uid"].AsUint();
							if (gearRoomInfo == null || gearRoomInfo.uid != uid)
							{
								gearRoomInfo = new GearRoomInfo();
								gearRoomInfo.uid = uid;
								gearRoomInfo.isApply = (spObject["IsApply"] != null && spObject["IsApply"].AsByte() == 1);
								if (uid == getUid)
								{
									roomInfo = gearRoomInfo;
								}
								if (userId != 0)
								{
									if (searchRoomList == null)
									{
										searchRoomList = new List<GearRoomInfo>();
									}
									searchRoomList.Add(gearRoomInfo);
								}
								else if (getUid == 0)
								{
									if (roomList == null)
									{
										roomList = new List<GearRoomInfo>();
									}
									roomList.Add(gearRoomInfo);
								}
							}
							GearRoomUserInfo userInfo = GearRoomUserInfo.Create(spObject);
							// joinTime only moves forward, to the latest time found on the
							// player's own row.
							if (userInfo.userId == UserManager.roleId && joinTime < userInfo.time)
							{
								joinTime = userInfo.time;
							}
							// Duplicate rows for the same user in one room are ignored.
							if (gearRoomInfo.list.Find((GearRoomUserInfo p) => p.userId == userInfo.userId) == null)
							{
								gearRoomInfo.list.Add(userInfo);
							}
						}
					}
				}
				// When the fetched room is the player's own, a leader of a room that is not full
				// and has no apply list yet loads it; in list mode this also runs when getUid and
				// roomUid are both 0.
				if (getUid == roomUid)
				{
					GearRoomUserInfo roomUserInfo = GetRoomUserInfo(UserManager.roleId);
					if (roomUserInfo != null && applyList == null && roomUserInfo.isLeader && !roomInfo.isFull)
					{
						ReqGetApplyList();
					}
				}
				DispatchGetRoom(getUid, userId);
			};
			if (getUid == 0)
			{
				if (userId != 0)
				{
					// The old search result is dropped before sending, so searchRoomList holds
					// only this search.
					searchRoomList = null;
					SocketConnection.SendAsyncDiscRetry("c4379", new SpTable("UserId", userId), callback, null);
				}
				else
				{
					if (roomList != null)
					{
						roomList.Clear();
					}
					SocketConnection.SendAsyncDiscRetry("c4379", null, callback, null);
				}
			}
			else
			{
				SocketConnection.SendAsyncDiscRetry("c4379", new SpTable("Uid", getUid), callback, null);
			}
		}

		/// <summary>
		/// Replaces applyList with the server list; applyRed is raised if any row has a UserId but
		/// is not cleared when none do.
		/// </summary>
		public static void ReqGetApplyList()
		{
			if (!IsOpen(false))
			{
				return;
			}
			Action<SpRpcResult> callback = delegate (SpRpcResult result)
			{
				applyList = new List<GearRoomUserInfo>();
				SpObject[] spObjectArray = result.Data.ToArray();
				if (spObjectArray != null)
				{
					for (int i = 0; i < spObjectArray.Length; i++)
					{
						SpObject spObject = spObjectArray[i];
						if (spObject["UserId"] != null)
						{
							GearRoomUserInfo item = GearRoomUserInfo.Create(spObject);
							applyList.Add(item);
							applyRed = true;
						}
					}
				}
				applyChange = false;
				DispatchGetApplyList();
			};
			SocketConnection.SendAsyncDiscRetry("c4380", null, callback, null);
		}

		/// <summary>
		/// Builds all three formations from the temp buffers in formationIds order and sends them
		/// in one request; refused while any formation has no hero.
		/// </summary>
		public static void ReqSaveFight(int shareType = 81)
		{
			if (CheckEmptyRow())
			{
				UIManager.ShowFloatTips(string.Format(LangDefined.GetText("有队伍为空，无法保存阵容！"), Array.Empty<object>()));
			}
			else
			{
				SpObject teamArray = new SpObject();
				List<FightSettingInfo> dataTemp = new List<FightSettingInfo>();
				for (int j = 0; j < formationIds.Count; j++)
				{
					SpObject heroArray = new SpObject();
					int fightWayType = formationIds[j];
					int petOffset;
					int heroOffset;
					GetFightWayOffset(fightWayType, out heroOffset, out petOffset);
					var formation = new FightSettingInfo();
					formation.fightWayType = fightWayType;
					dataTemp.Add(formation);
					for (int k = 0; k < 6; k++)
					{
						int index = heroOffset + k;
						HeroInfo heroInfo = tempHeroList[index];
						if (heroInfo != null)
						{
							FightPositionInfo heroPosition = new FightPositionInfo();
							heroPosition.unitId = heroInfo.unitId;
							// Slot k in the buffer is a UI index; the server gets the cell index
							// mapped from it.
							heroPosition.cellIndex = UnitFightPlace.GetCellIndexByUIIndex(k);
							heroPosition.uid = heroInfo.uid;
							formation.list.Add(heroPosition);
							heroArray.Insert(k, new SpTable("CellIndex", heroPosition.cellIndex, "UnitId", heroPosition.unitId, "Uid", heroPosition.uid));
						}
					}
					SpObject petArray = new SpObject();
					PetNewInfo petNewInfo = tempPetInfo[petOffset];
					if (petNewInfo != null)
					{
						FightPositionInfo petPosition = new FightPositionInfo();
						petPosition.uid = petNewInfo.uid;
						// The pet always goes to cell 21.
						petPosition.cellIndex = 21;
						petPosition.unitId = petNewInfo.petId;
						formation.petList.Add(petPosition);
						petArray.Insert(0, new SpTable("CellIndex", (byte)21, "Id", petNewInfo.petId, "Uid", petNewInfo.uid));
					}
					SpObject teamObject = new SpTable("HeroList", heroArray, "PetList", petArray, "Type", formation.fightWayType);
					teamArray.Insert(j, teamObject);
				}
				// After success the formation handler's own list is changed through its private
				// members: a missing formation is added, the old heroes are taken off the team
				// with SetHeroRemoveTrem, the lists are replaced, and the new heroes are put on
				// with SetHeroAddTeam.
				Action<SpRpcResult> callback = delegate
				{
					List<FightSettingInfo> formations = global::ClassPrivateTool.GetPrivateField(FightManager.formationHandler, "_formations", null) as List<FightSettingInfo>;
					for (int k2 = 0; k2 < dataTemp.Count; k2++)
					{
						int fightWayType = dataTemp[k2].fightWayType;
						FightSettingInfo fightSettingInfo = FightManager.formationHandler.GetFormation(fightWayType);
						if (fightSettingInfo == null)
						{
							fightSettingInfo = new FightSettingInfo();
							fightSettingInfo.fightWayType = fightWayType;
							formations.Add(fightSettingInfo);
						}
						global::ClassPrivateTool.CallPrivateMethod(FightManager.formationHandler, "SetHeroRemoveTrem", new object[] { fightSettingInfo.list, fightWayType });
						fightSettingInfo.list.Clear();
						fightSettingInfo.petList.Clear();
						fightSettingInfo.list.AddRange(dataTemp[k2].list);
						fightSettingInfo.petList.AddRange(dataTemp[k2].petList);
						global::ClassPrivateTool.CallPrivateMethod(FightManager.formationHandler, "SetHeroAddTeam", new object[] { fightSettingInfo.list, fightWayType });
					}
					if (roomInfo != null)
					{
						GearRoomUserInfo gearRoomUserInfo = roomInfo.list.Find((GearRoomUserInfo p) => p.userId == UserManager.roleId);
						if (gearRoomUserInfo != null)
						{
							gearRoomUserInfo.fightType = shareType;
						}
					}
					// Qualified because the parameter shadows the static field of the same name.
					GearManager.shareType = shareType;
					DispatchSaveFight();
				};
				SpTable send = new SpTable("TeamList", teamArray, "ShareType", shareType);
				SocketConnection.SendAsyncDiscRetry("c4381", send, callback, null);
			}
		}

		/// <summary>
		/// True when any formation has all 6 hero slots null; ids with no offset are logged and
		/// skipped.
		/// </summary>
		public static bool CheckEmptyRow()
		{
			foreach (int fightWayType in formationIds)
			{
				int heroOffset;
				int petOffset;
				if (!GetFightWayOffset(fightWayType, out heroOffset, out petOffset))
				{
					Debug.LogError("该方法不处理 这种战斗方式");
					continue;
				}
				List<HeroInfo> heroList = tempHeroList;
				bool isRowEmpty = true;
				for (int i = 0; i < 6; i++)
				{
					int slotIndex = heroOffset + i;
					if (heroList[slotIndex] != null)
					{
						isRowEmpty = false;
						break;
					}
				}
				if (isRowEmpty)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// teamList changes only in the callback, so a failed request leaves the saved team as it
		/// was.
		/// </summary>
		public static void ReqSaveTeam()
		{
			if (!IsOpen(true))
			{
				return;
			}
			Action<SpRpcResult> callback = delegate
			{
				teamList.Clear();
				teamList.AddRange(temporaryList);
				DispatchSaveTeam();
			};
			GearLevelDefinition nowLevelDef = GetNowLevelDef();
			if (nowLevelDef == null)
			{
				UIManager.ShowFloatTips(LangDefined.GetText("机关破阵已结束"));
				return;
			}
			GearMapDefinition mapDef = GearDefined.GetInstance().GetMapDef(nowLevelDef.mapId);
			if (mapDef == null)
			{
				return;
			}
			List<GearMapPointDefinition> startPoint = mapDef.GetStartPoint();
			List<SpObject> teamObjs = new List<SpObject>();
			// Entries take the map start points in order, and entries beyond the number of start
			// points get boxId 0.
			for (int j = 0; j < temporaryList.Count; j++)
			{
				if (j < startPoint.Count)
				{
					temporaryList[j].boxId = startPoint[j].boxId;
				}
				else
				{
					temporaryList[j].boxId = 0u;
				}
			}
			for (int k = 0; k < temporaryList.Count; k++)
			{
				GearTeamInfo gearTeamInfo = temporaryList[k];
				SpObject spObject = new SpObject();
				spObject.Insert("Pos", gearTeamInfo.boxId);
				spObject.Insert("FightType", gearTeamInfo.fightType);
				spObject.Insert("UserId", gearTeamInfo.userId);
				if (gearTeamInfo.skillId != 0)
				{
					spObject.Insert("SkillId", gearTeamInfo.skillId);
				}
				teamObjs.Add(spObject);
			}
			var spTable = new SpTable();
			spTable.Insert("TeamList", new SpList<SpObject>(teamObjs));
			spTable.Insert("LevelId", saveLevelId);
			SocketConnection.SendAsyncDiscRetry("c4382", spTable, callback, null);
		}

		/// <summary>
		/// Adds or removes one kit by sending the whole kit list: every kit on other boxes, plus
		/// the new one when isAdd, so adding to a box replaces any kit already there.
		/// </summary>
		public static void ReqSaveKits(bool isAdd, uint boxId, uint kitsId, uint param)
		{
			if (!IsOpen(true))
			{
				return;
			}
			Action<SpRpcResult> callback = delegate (SpRpcResult result)
			{
				if (isAdd)
				{
					GearKitsInfo gearKitsInfo = kitsList.Find((GearKitsInfo p) => p.boxId == boxId);
					if (gearKitsInfo != null)
					{
						gearKitsInfo.param = param;
						gearKitsInfo.kitsId = kitsId;
					}
					else
					{
						gearKitsInfo = new GearKitsInfo();
						gearKitsInfo.boxId = boxId;
						gearKitsInfo.kitsId = kitsId;
						gearKitsInfo.param = param;
						kitsList.Add(gearKitsInfo);
					}
				}
				else
				{
					// Local removal also needs a matching kitsId, while the request drops any kit
					// on that box.
					GearKitsInfo gearKitsInfo = kitsList.Find((GearKitsInfo p) => p.boxId == boxId && p.kitsId == kitsId);
					if (gearKitsInfo != null)
					{
						kitsList.Remove(gearKitsInfo);
					}
				}
				DispatchSaveKits();
			};
			List<SpObject> kitsObjs = new List<SpObject>();
			for (int j = 0; j < kitsList.Count; j++)
			{
				GearKitsInfo gearKitsInfo = kitsList[j];
				if (gearKitsInfo.boxId != boxId)
				{
					SpObject spObject = new SpObject();
					spObject.Insert("BoxId", gearKitsInfo.boxId);
					spObject.Insert("Id", gearKitsInfo.kitsId);
					spObject.Insert("Param", gearKitsInfo.param);
					kitsObjs.Add(spObject);
				}
			}
			if (isAdd)
			{
				SpObject addedKitObj = new SpObject();
				addedKitObj.Insert("BoxId", boxId);
				addedKitObj.Insert("Id", kitsId);
				addedKitObj.Insert("Param", param);
				kitsObjs.Add(addedKitObj);
			}
			var spTable = new SpTable();
			spTable.Insert("KitsList", new SpList<SpObject>(kitsObjs));
			spTable.Insert("LevelId", saveLevelId);
			SocketConnection.SendAsyncDiscRetry("c4383", spTable, callback, null);
		}

		/// <summary>
		/// Replaces every placed kit with kList; it needs a room, and the items are copied so later
		/// changes to kList do not reach kitsList.
		/// </summary>
		public static void ReqSaveKits(List<GearKitsInfo> kList)
		{
			if (!IsOpen(true) || kList == null)
			{
				return;
			}
			if (roomInfo == null)
			{
				UIManager.ShowFloatTips(LangDefined.GetText("未加入房间,无法操作"));
				return;
			}
			Action<SpRpcResult> callback = delegate (SpRpcResult result)
			{
				kitsList.Clear();
				for (int l = 0; l < kList.Count; l++)
				{
					var item = new GearKitsInfo();
					GearKitsInfo.CopyTo(kList[l], item);
					kitsList.Add(item);
				}
				UIManager.ShowFloatTips(LangDefined.GetText("使用成功"));
				DispatchSaveKits();
			};
			List<SpObject> kitsObjs = new List<SpObject>();
			for (int j = 0; j < kList.Count; j++)
			{
				GearKitsInfo gearKitsInfo = kList[j];
				SpObject spObject = new SpObject();
				spObject.Insert("BoxId", gearKitsInfo.boxId);
				spObject.Insert("Id", gearKitsInfo.kitsId);
				spObject.Insert("Param", gearKitsInfo.param);
				kitsObjs.Add(spObject);
			}
			var spTable = new SpTable();
			spTable.Insert("KitsList", new SpList<SpObject>(kitsObjs));
			spTable.Insert("LevelId", saveLevelId);
			SocketConnection.SendAsyncDiscRetry("c4383", spTable, callback, null);
		}

		/// <summary>
		/// Sends an empty kit list for the saved level, clearing all kits.
		/// </summary>
		public static void ReqResetKits()
		{
			if (!IsOpen(true))
			{
				return;
			}
			Action<SpRpcResult> callback = delegate
			{
				kitsList.Clear();
				DispatchSaveKits();
			};
			List<SpObject> spList = new List<SpObject>();
			var spTable = new SpTable();
			spTable.Insert("KitsList", new SpList<SpObject>(spList));
			spTable.Insert("LevelId", saveLevelId);
			SocketConnection.SendAsyncDiscRetry("c4383", spTable, callback, null);
		}

		/// <summary>
		/// On success the started level is stored for ReqSaveScore, and the fight log is requested
		/// from round 0.
		/// </summary>
		public static void ReqPlay(uint id)
		{
			if (!IsOpen(true))
			{
				return;
			}
			SpTable send = new SpTable("LevelId", id);
			Action<SpRpcResult> callback = delegate
			{
				fightLevelId = id;
				DispatchPlay();
				GearFightManager.logRound = 0u;
				GearFightManager.ReqGetLog();
			};
			SocketConnection.SendAsyncDiscRetry("c4386", send, callback, null);
		}

		public static uint GetUseKitsCount(uint kitsId)
		{
			uint count = 0u;
			for (int i = 0; i < kitsList.Count; i++)
			{
				if (kitsList[i].kitsId == kitsId)
				{
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Gives a position label for the entry in temporaryList with this user and fight type, or
		/// an unused label when none matches.
		/// </summary>
		public static string GetTemporaryFightDes(uint userId, int fightType)
		{
			for (int i = 0; i < temporaryList.Count; i++)
			{
				GearTeamInfo gearTeamInfo = temporaryList[i];
				if (gearTeamInfo.userId == userId && gearTeamInfo.fightType == fightType)
				{
					return string.Format(LangDefined.GetText("位置{0}"), gearTeamInfo.pos);
				}
			}
			return LangDefined.GetText("未使用");
		}

		public static uint GetUseSkillCount(uint skillId)
		{
			uint count = 0u;
			for (int i = 0; i < teamList.Count; i++)
			{
				if (teamList[i].skillId == skillId)
				{
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Pets are only set after each formation has at least one hero.
		/// </summary>
		public static void ShowPetSettingPanel(FightParam fightParam)
		{
			if (CheckEmptyRow())
			{
				UIManager.ShowFloatTips(string.Format("请每队先至少设置一个英雄再设置宠物！", Array.Empty<object>()));
			}
			else
			{
				UIManager.ShowModule(HotfixUIModuleName.GearPetFightSettingPanel, fightParam);
			}
		}

		public static void SetTempHeroListInfo(HeroInfo info, int index)
		{
			tempHeroList[index] = info;
		}

		/// <summary>
		/// Returns the first empty pet slot of 0..2, or -1 when all three are set.
		/// </summary>
		public static int GetFreePetIndex()
		{
			int num = 0;
			for (int i = 0; i < 3; i++)
			{
				if (tempPetInfo[i + num] == null)
				{
					return i + num;
				}
			}
			return -1;
		}

		public static void SetTempPetListInfo(PetNewInfo info, int index)
		{
			tempPetInfo[index] = info;
		}

		/// <summary>
		/// Compares by reference, so only the same PetNewInfo object counts as selected.
		/// </summary>
		public static bool IsSelectPet(PetNewInfo petNewInfo)
		{
			for (int i = 0; i < 3; i++)
			{
				if (tempPetInfo[i] == petNewInfo)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Loads one saved formation into its buffer slice; the slice is cleared first, so an
		/// unknown id or null info leaves it empty.
		/// </summary>
		public static void LoadHeroList(int fightWayType, FightSettingInfo info)
		{
			ClearTempHeros(fightWayType);
			int heroOffset;
			int petOffset;
			if (!GetFightWayOffset(fightWayType, out heroOffset, out petOffset))
			{
				return;
			}
			if (info != null)
			{
				for (int i = 0; i < info.list.Count; i++)
				{
					int uIIndexByCellIndex = UnitFightPlace.GetUIIndexByCellIndex(info.list[i].cellIndex);
					// Cells that do not map to a UI index fall back to slot 0.
					if (uIIndexByCellIndex < 0)
					{
						uIIndexByCellIndex = 0;
					}
					HeroInfo infoByUid = HeroManager.GetInfoByUid(info.list[i].uid);
					// Heroes with a nonzero fetters value are not placed, and their entry in the
					// passed-in info is zeroed, which changes the caller's object.
					if (infoByUid != null && HotHeroInfo.GetHeroFetters(infoByUid) != 0u)
					{
						info.list[i].uid = 0u;
						info.list[i].unitId = 0u;
					}
					else
					{
						tempHeroList[uIIndexByCellIndex + heroOffset] = infoByUid;
					}
				}
				// Only the first pet entry is used.
				if (info.petList.Count > 0 && info.petList[0] != null)
				{
					tempPetInfo[petOffset] = PetNewManager.GetPetInfoByUid(info.petList[0].uid);
				}
			}
		}

		/// <summary>
		/// Returns the buffer offsets of a formation id from its position in formationIds; for
		/// example 82 at index 1 gives heroOffset 6 and petOffset 1, and an id not in the list
		/// returns false with both offsets 0.
		/// </summary>
		private static bool GetFightWayOffset(int fightWayType, out int heroOffset, out int petOffset)
		{
			heroOffset = 0;
			petOffset = 0;
			bool result = false;
			for (int i = 0; i < formationIds.Count; i++)
			{
				if (formationIds[i] == fightWayType)
				{
					heroOffset = i * 6;
					petOffset = i;
					result = true;
				}
			}
			return result;
		}

		public static void ClearTempHeros(int fightWayType)
		{
			int heroOffset;
			int petOffset;
			if (!GetFightWayOffset(fightWayType, out heroOffset, out petOffset))
			{
				return;
			}
			for (int i = 0; i < 6; i++)
			{
				tempHeroList[i + heroOffset] = null;
			}
			tempPetInfo[petOffset] = null;
		}

		/// <summary>
		/// Sums the handler's power for the three formation ids, not the temp buffers.
		/// </summary>
		public static int GetRealTimeFightPower()
		{
			return 0 + FightManager.formationHandler.GetFightPower(81) + FightManager.formationHandler.GetFightPower(82) + FightManager.formationHandler.GetFightPower(83);
		}

		/// <summary>
		/// Reference search over the 18 hero slots; -1 when absent.
		/// </summary>
		public static int GetHeroInfoIndex(HeroInfo heroInfo)
		{
			for (int i = 0; i < GroupNum * 6; i++)
			{
				if (tempHeroList[i] == heroInfo)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Shares the current kit layout for the saved level, refused with no room, when the saved
		/// level is not current, or when the same layout is already shared by the player.
		/// </summary>
		public static void ReqSaveShared(int round, long score)
		{
			if (roomInfo == null)
			{
				UIManager.ShowFloatTips(LangDefined.GetText("未加入房间,无法操作"));
				return;
			}
			GearLevelDefinition nowLevelDef = GetNowLevelDef();
			if (nowLevelDef == null || nowLevelDef.id != saveLevelId)
			{
				return;
			}
			if (IsHaveShared())
			{
				UIManager.ShowFloatTips(LangDefined.GetText("攻略已存在"));
				return;
			}
			GearSharedDataInfo gearSharedDataInfo = new GearSharedDataInfo();
			for (int i = 0; i < kitsList.Count; i++)
			{
				var item = new GearKitsInfo();
				GearKitsInfo.CopyTo(kitsList[i], item);
				gearSharedDataInfo.kitsList.Add(item);
			}
			Action<SpRpcResult> callback = delegate
			{
				ReqGetShared();
				UIManager.ShowFloatTips(LangDefined.GetText("分享成功"));
				// Only the first share shows rewards: the gained items are read and shown 0.8
				// seconds later, and isShared stops repeats.
				if (!isShared)
				{
					_getInfos = PropertyManager.GetAllList();
					Qingame.Utils.Tick.AddTimeoutInvoke(ShowSharedAward, 0.8f);
					isShared = true;
				}
				DispatchSaveShared();
			};
			// A pending award display is cancelled before a new request.
			Qingame.Utils.Tick.RemoveTimeoutInvoke(ShowSharedAward);
			// On the first share the property tracker is opened before sending so the reward can
			// be collected from it in the callback.
			if (!isShared)
			{
				PropertyManager.OpenGet();
			}
			string data = gearSharedDataInfo.GetData(saveLevelId, round, score);
			SocketConnection.SendAsyncDiscRetry("c4481", new SpTable("Data", data), callback, null);
		}

		/// <summary>
		/// Shows the collected items once and then drops them, so a second timer call shows
		/// nothing.
		/// </summary>
		private static void ShowSharedAward()
		{
			if (_getInfos != null)
			{
				UIManager.ShowModule("ItemGetPanel", new object[] { "", _getInfos, (byte)1 });
				_getInfos = null;
			}
		}

		/// <summary>
		/// A layout matches one of the player's shares when both have the same count and the kits,
		/// each sorted by boxId, are equal pair by pair; each shared kit list is sorted in place
		/// here.
		/// </summary>
		public static bool IsHaveShared()
		{
			List<GearKitsInfo> sortedKits = new List<GearKitsInfo>();
			sortedKits.AddRange(kitsList);
			GearSharedInfo value;
			if (sharedDict.TryGetValue(UserManager.roleId, out value))
			{
				sortedKits.Sort(KitsSort);
				for (int i = 0; i < value.list.Count; i++)
				{
					GearSharedDataInfo gearSharedDataInfo = value.list[i];
					if (gearSharedDataInfo.kitsList.Count == sortedKits.Count)
					{
						gearSharedDataInfo.kitsList.Sort(KitsSort);
						bool isSame = true;
						for (int j = 0; j < gearSharedDataInfo.kitsList.Count; j++)
						{
							if (!GearKitsInfo.CheckEquals(gearSharedDataInfo.kitsList[j], sortedKits[j]))
							{
								isSame = false;
								break;
							}
						}
						if (isSame)
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Orders kits by boxId ascending, the order IsHaveShared compares in.
		/// </summary>
		private static int KitsSort(GearKitsInfo x, GearKitsInfo y)
		{
			if (x.boxId > y.boxId)
			{
				return 1;
			}
			if (x.boxId < y.boxId)
			{
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// Rebuilds sharedDict from the server, one entry per user with all their shares; with no
		/// level open the dictionary stays empty.
		/// </summary>
		public static void ReqGetShared()
		{
			if (roomInfo == null)
			{
				return;
			}
			Action<SpRpcResult> callback = delegate (SpRpcResult result)
			{
				sharedDict.Clear();
				_sharedTime = TimeManager.GetServerLocalDateTime();
				GearLevelDefinition nowLevelDef = GetNowLevelDef();
				SpObject[] spObjectArray = result.Data.ToArray();
				if (spObjectArray != null && nowLevelDef != null)
				{
					GearSharedInfo value = null;
					for (int i = 0; i < spObjectArray.Length; i++)
					{
						SpObject spObject = spObjectArray[i];
						if (spObject["UserId"] != null && spObject["Data"] != null)
						{
							uint userId = spObject["UserId"].AsUint();
							// The dictionary is checked only when the user differs from the
							// previous row, so rows of one user need not be consecutive.
							if (value == null || value.userId != userId)
							{
								if (!sharedDict.TryGetValue(userId, out value))
								{
									value = new GearSharedInfo();
									value.userId = userId;
									sharedDict[userId] = value;
								}
							}
							GearSharedDataInfo gearSharedDataInfo = GearSharedDataInfo.Create(spObject);
							// Shares keep the server Index, which ReqDeleteShared matches on.
							if (spObject["Index"] != null)
							{
								gearSharedDataInfo.index = spObject["Index"].AsInt();
							}
							value.list.Add(gearSharedDataInfo);
						}
					}
				}
				DispatchGetShared();
			};
			SocketConnection.SendAsyncDiscRetry("c4482", null, callback, null);
		}

		/// <summary>
		/// Removes the player's share whose Index field equals index, not the share at that list
		/// position.
		/// </summary>
		public static void ReqDeleteShared(int index)
		{
			if (roomInfo == null)
			{
				UIManager.ShowFloatTips(LangDefined.GetText("未加入房间,无法操作"));
				return;
			}
			Action<SpRpcResult> callback = delegate
			{
				GearSharedInfo value;
				if (sharedDict.TryGetValue(UserManager.roleId, out value))
				{
					int shareIndex = value.list.FindIndex((GearSharedDataInfo p) => p.index == index);
					if (shareIndex != -1)
					{
						value.list.RemoveAt(shareIndex);
					}
				}
				DispatchDeleteShared();
			};
			SocketConnection.SendAsyncDiscRetry("c4483", new SpTable("Index", index), callback, null);
		}

		/// <summary>
		/// Each Dispatch method calls its event only when a handler is attached, so raising with no
		/// subscribers does nothing.
		/// </summary>
		public static void DispatchSaveScore()
		{
			if (OnSaveScore != null)
			{
				OnSaveScore();
			}
		}

		public static void DispatchInitBack()
		{
			if (OnInitBack != null)
			{
				OnInitBack();
			}
		}

		public static void DispatchLevelOver()
		{
			if (OnLevelOver != null)
			{
				OnLevelOver();
			}
		}

		public static void DispatchSaveFightPush()
		{
			if (OnSaveFightPush != null)
			{
				OnSaveFightPush();
			}
		}

		public static void DispatchAddRoomPush()
		{
			if (OnAddRoomPush != null)
			{
				OnAddRoomPush();
			}
		}

		public static void DispatchPutRoomPush()
		{
			if (OnPutRoomPush != null)
			{
				OnPutRoomPush();
			}
		}

		public static void DispatchCreateRoom()
		{
			if (OnCreateRoom != null)
			{
				OnCreateRoom();
			}
		}

		public static void DispatchPutRoom()
		{
			if (OnPutRoom != null)
			{
				OnPutRoom();
			}
		}

		public static void DispatchOutRoom(uint userId)
		{
			if (OnOutRoom != null)
			{
				OnOutRoom(userId);
			}
		}

		public static void DispatchDifficultSelect(uint id)
		{
			if (OnDifficultSelect != null)
			{
				OnDifficultSelect(id);
			}
		}

		public static void DispatchApplyHandle(uint userId)
		{
			if (OnApplyHandle != null)
			{
				OnApplyHandle(userId);
			}
		}

		public static void DispatchApplyRoom(uint userId)
		{
			if (OnApplyRoom != null)
			{
				OnApplyRoom(userId);
			}
		}

		public static void DispatchGetRoom(uint roomUid, uint userId)
		{
			if (OnGetRoom != null)
			{
				OnGetRoom(roomUid, userId);
			}
		}

		public static void DispatchGetApplyList()
		{
			if (OnGetApplyList != null)
			{
				OnGetApplyList();
			}
		}

		public static void DispatchSaveFight()
		{
			if (OnSaveFight != null)
			{
				OnSaveFight();
			}
		}

		public static void DispatchSaveTeam()
		{
			if (OnSaveTeam != null)
			{
				OnSaveTeam();
			}
		}

		public static void DispatchSaveKits()
		{
			if (OnSaveKits != null)
			{
				OnSaveKits();
			}
		}

		public static void DispatchRoomFightBack(uint userId)
		{
			if (OnRoomFightBack != null)
			{
				OnRoomFightBack(userId);
			}
		}

		public static void DispatchApplyRoomBack(uint userId)
		{
			if (OnApplyRoomBack != null)
			{
				OnApplyRoomBack(userId);
			}
		}

		public static void DispatchPlay()
		{
			if (OnPlay != null)
			{
				OnPlay();
			}
		}

		public static void DispatchSaveShared()
		{
			if (OnSaveShared != null)
			{
				OnSaveShared();
			}
		}

		public static void DispatchGetShared()
		{
			if (OnGetShared != null)
			{
				OnGetShared();
			}
		}

		public static void DispatchDeleteShared()
		{
			if (OnDeleteShared != null)
			{
				OnDeleteShared();
			}
		}
	}
}
