/*
 * Keeps the client-side state of a building, exploration and alchemy mode in static lists:
 * buildings, heroes assigned to building 1, "master" entries and their seat slots, the exploration
 * path, active buffs, furnaces and a log cache. Init fills these lists from one server reply. Each
 * Req* method sends a SocketConnection message, patches the lists in its callback and then raises
 * a matching static Action so listeners can refresh. Init must have completed before the getters
 * are useful, and it runs again on the zero-hour time reset and once the feature unlocks on
 * level-up. Tick timers drive automatic building collection (SetAutomaticGet and GetTimeoutInvoke)
 * and furnace-completion notices (RefreshTimer).
 */
using System;
using System.Collections.Generic;
using Qingame.Sproto;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Award;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Fight;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.Scene;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Utils;

namespace Dalnoro.App.TaixuMirage {
	public static class TaixuMirageManager {
		//今日不再提示的存档键
		public enum PrefsEnumeration : byte {
			ContinueFightConfirmNoAlert = 124,
			FightConfirmNoAlert = 125,
		}
		/// <summary>
		/// Hero uids assigned to building 1. Init fills it from that building's ParaList;
		/// ReqBuildAddHero and OnHeroFallback change it later.
		/// </summary>
		public static List<uint> heroList = new List<uint>();
		public static List<TaixuMirageMasterInfo> masterList = new List<TaixuMirageMasterInfo>();
		/// <summary>
		/// Indexed by seat, so it can hold nulls: InsertMasterInfoEnable pads with nulls, and
		/// removal writes null into the slot instead of shifting later seats down. Init, however,
		/// appends in ParaList order with no gaps.
		/// </summary>
		static List<TaixuMirageMasterInfo> masterEnableList = new List<TaixuMirageMasterInfo>();

		/// <summary>
		/// Returns the live list itself, so changes made by a caller affect the manager's state.
		/// </summary>
		public static List<TaixuMirageMasterInfo> GetMasterEnableList() {
			return masterEnableList;
		}
		public static List<TaixuMirageBuildInfo> infoList = new List<TaixuMirageBuildInfo>();
		public static List<TaixuMirageFightInfo> fightList = new List<TaixuMirageFightInfo>();
		public static List<TaixuMirageEventDefinition> buffList = new List<TaixuMirageEventDefinition>();
		/// <summary>
		/// Zero is treated as "no type chosen yet": ReqFightMove adopts its id only while this is
		/// 0, and SetGuideEnd clears the path only while it is 0.
		/// </summary>
		public static int duplicateType;
		/// <summary>
		/// Server time of the last building-collection request; SetAutomaticGet reads it to keep a
		/// re-arm from firing within one second of a request.
		/// </summary>
		public static DateTime reqGetTime = DateTime.MinValue;
		public static bool isAutomaticGet = false;
		/// <summary>
		/// Points already spent on master levels. GetLastSkillPoint subtracts this from building
		/// 4's cap.
		/// </summary>
		public static uint useSkillPoint;
        #region 玩法次数

        /// <summary>
        /// Remaining moves = configured max + extra from events + purchased times − used, clamped
        /// at zero. Example: max 5, extra 1, bought 2, used 10 gives −2, which is returned as 0.
        /// </summary>
        public static int movePonit {
			get {
				int count = HotProjectDefined.taixuMaxActionTimes+ _extraMovePoint + AwardManager.GetTimes(HotProjectDefined.taixuBuyActionTimesCost) - _useMovePoint;
				if (count < 0) {
					count = 0;
				}
				return count;
			}
		}
		/// <summary>
		/// Incremented locally by ReqFightMove (except directly after a select-next step) and by
		/// inherited fights in ReqFight. Init overwrites it with the server's "Point" value.
		/// </summary>
		static int _useMovePoint;
		#endregion
		#region 当前战斗
		/// <summary>
		/// Result of the most recent ReqFight, which is handed to the result panel when the fight
		/// is skipped.
		/// </summary>
		public static BattleResultInfo resultInfo;
		/// <summary>
		/// Raised by type-1 events in SetEvent by their param; Init reloads it from "ExtraPoint".
		/// </summary>
		static int _extraMovePoint;

		/// <summary>
		/// True only when the newest path step is type 4, has state −1 and its first id resolves to
		/// an event definition of type 2. ReqFightMove reads this before appending the new step, so
		/// the move that answers such a step costs no move point.
		/// </summary>
		public static bool isSelectNext {
			get {
				if (fightList.Count > 0) {
					TaixuMirageFightInfo info = fightList[fightList.Count - 1];

					if (info.type == 4 && info.state == -1 && info.idList != null && info.idList.Count > 0) {
						uint eventId = (uint)info.idList[0];
						TaixuMirageEventDefinition def = TaixuMirageFightDefined.GetInstance().GetEventDef(eventId);
						if (def != null && def.type == 2) {
							return true;
						}
					}
				}
				return false;
			}
		}
		#endregion

		/// <summary>
		/// Linear search by id. Buildings 1 and 2 are created at level 1 and stored on first lookup
		/// if absent, so those two ids never return null. Any other missing id returns null.
		/// </summary>
		public static TaixuMirageBuildInfo GetBuildInfoById(uint buildId) {
			foreach (TaixuMirageBuildInfo info in infoList) {
				if (info.id == buildId) {
					return info;
				}
			}
			if(buildId == 1 || buildId == 2) {
				TaixuMirageBuildInfo newInfo = new TaixuMirageBuildInfo() { id = buildId, level = 1 };
				infoList.Add(newInfo);
				return newInfo;
			}

			return null;
		}

		/// <summary>
		/// Base capacity is building 1's param3 parsed as an int, which throws if the text is not
		/// an integer. At max level, each assigned hero whose rank is at least extendHeroStar adds
		/// one, up to extendMaxNum. Example: param3 "4", three qualifying heroes, cap 2 gives 6.
		/// </summary>
		public static int GetMainBuildingHeroCount() {
			TaixuMirageBuildLvDefinition def = GetBuildInfoById(1).levelDef;
			int count = int.Parse(def.param3);
			if (TaixuMirageBuildDefined.GetInstance().IsMax(def.id, def.level)) {
				int extend = 0;
				foreach (uint uid in heroList) {
					if (HeroManager.GetInfoByUid(uid).rank >= HotProjectDefined.extendHeroStar) {
						if (extend < HotProjectDefined.extendMaxNum) {
							extend += 1;
						}
					}
				}

				return count + extend;
			}
			return count;
		}

		/// <summary>
		/// Exact match on the startTime used when requesting; returns null until ReqPropLogInfo has
		/// stored that range.
		/// </summary>
		public static TaixuMiragePropLogInfo GetPropLogInfo(long startTime) {
			return propLogInfo.Find(p=>p.startTime== startTime);
		}
		public static TaixuMirageMasterInfo GetMirageMasterInfo(uint id) {
			return masterList.Find(p => p .id == id);
		}
		/// <summary>
		/// Cap comes from building 4's param2 at its current level, or 0 if that building is
		/// absent; the result goes negative when spent points exceed the cap. Example: param2 "10",
		/// 7 spent gives 3.
		/// </summary>
		public static int GetLastSkillPoint() {
			int max = 0;
			TaixuMirageBuildInfo build =GetBuildInfoById(4);
			if (build != null) {
				max = int.Parse(TaixuMirageBuildDefined.GetInstance().GetLevelDef(4, build.level).param2);
			}

			return max - (int)useSkillPoint;
		}
		public static int GetMasterInfoLevel(uint id) {
			TaixuMirageMasterInfo info = GetMirageMasterInfo(id);
			if (info != null) {
				return info.level;
			}
			return 0;
		}

		/// <summary>
		/// Falls back to the numeric type as text when no fight definition exists.
		/// </summary>
		public static string GetFightName(int duplicateType) {
			TaixuMirageFightDefinition def = TaixuMirageFightDefined.GetInstance().GetFightDef(duplicateType);
			if (def != null) {
				return def.name;
			}
			return duplicateType.ToString();
		}
		/// <summary>
		/// Grows the list with nulls until cellIndex is a valid slot, then writes the entry.
		/// Example: Count 2, cellIndex 4 gives inSize 2, so 3 nulls are added (Count 5) and slot 4
		/// is set. Without the padding, the indexer would throw for a slot past the end.
		/// </summary>
		public static void InsertMasterInfoEnable(uint cellIndex, TaixuMirageMasterInfo info) {
			int inSize = (int)cellIndex - masterEnableList.Count;
			if (inSize >= 0) {
				for (int i = 0; i < inSize + 1; i++) {
					masterEnableList.Add(null);
				}
				masterEnableList[(int)cellIndex] = info;
			} else {
				masterEnableList[(int)cellIndex] = info;
			}
		}
		/// <summary>
		/// Only has an effect while duplicateType is 0; otherwise the path and guide flag are left
		/// alone.
		/// </summary>
		public static void SetGuideEnd(bool setGuide = true) {
			if (duplicateType == 0) {
				if (setGuide) {
					isGuide = false;
				}
				fightList.Clear();
			}
		}
		/// <summary>
		/// The guide is switched on only when the path is empty, a guide award id is configured
		/// (non-zero) and that award has not been received yet.
		/// </summary>
		public static void SetGuide() {
			if (fightList.Count > 0) {
				isGuide = false;
			} else {

				if (AwardManager.GetTimes(HotProjectDefined.taixuGuideAwardId) > 0 || HotProjectDefined.taixuGuideAwardId == 0) {
					isGuide = false;
				} else {
					isGuide = true;
				}
			}
		}


		/// <summary>
		/// Removing the reset listener before adding it keeps exactly one registration however
		/// often Init runs. The pending furnace-completion timer is also cancelled here.
		/// </summary>
		static void Clear() {
			isGuide = false;
			reqGetTime = DateTime.MinValue;
			isAutomaticGet = false;
			TimeManager.RemoveTimeResetListener(TimeReset);
			TimeManager.AddTimeResetListener(TimeReset);
			Tick.RemoveTimeoutInvoke(OnAlchemyFinsh);
			heroList.Clear();
			getAlchemyTemp.Clear();
			masterEnableList.Clear();
			infoList.Clear();
			masterList.Clear();
			AlchemyInfoList.Clear();
			duplicateType = 0;
			resultInfo = null;
			buffList.Clear();
			fightList.Clear();
			propLogInfo.Clear();
			_extraMovePoint = 0;
			_useMovePoint = 0;
			useSkillPoint = 0;
		}

		/// <summary>
		/// Both handlers are unsubscribed first so that repeated Init calls never stack duplicates.
		/// Before the feature unlocks, only the level-up hook is installed. After unlock, the
		/// fallback hook is installed and the full state is requested.
		/// </summary>
		public static void Init() {
			Clear();

			UserManager.OnLevelUpgrade -= OnLevelUpgrade;
			HotHeroManager.OnHeroFallback -= OnHeroFallback;
			if (!LevelOpenVerify.IsOpen(FuncFixedId.Taixu, false)) {
				UserManager.OnLevelUpgrade += OnLevelUpgrade;
			} else {

				HotHeroManager.OnHeroFallback += OnHeroFallback;
				// The reply empties heroList, masterEnableList, infoList, masterList and
				// AlchemyInfoList again before appending, so a late reply cannot add to entries
				// that an earlier reply already filled.
				SocketConnection.SendAsyncDiscRetry("c4173", null, (result) => {
					heroList.Clear();
					masterEnableList.Clear();
					infoList.Clear();
					masterList.Clear();
					AlchemyInfoList.Clear();

					if (result.Data["SkillList"] != null) {
						SpObject[] objs = SpUtil.ToSpObjectArray(result.Data["SkillList"]);
						if (objs != null) {
							for (int i = 0; i < objs.Length; i++) {
								TaixuMirageMasterInfo info = TaixuMirageMasterInfo.CreateFromProto(objs[i]);
								masterList.Add(info);
							}
						}
					}
					// Parsed after SkillList on purpose: building 4's ParaList ids are looked up
					// in masterList, so masters must already be loaded.
					if (result.Data["BuildList"] != null) {
						SpObject[] objs = SpUtil.ToSpObjectArray(result.Data["BuildList"]);
						if (objs != null) {
							for (int i = 0; i < objs.Length; i++) {
								SpObject buildObj = objs[i];
								TaixuMirageBuildInfo info = TaixuMirageBuildInfo.CreateFromProto(buildObj);
								infoList.Add(info);
								if (buildObj["ParaList"] != null) {
									List<uint> paraList = SpUtil.ToUintList(buildObj["ParaList"]);
									if (paraList != null) {
										//铸造台
										if (info.id == 1) {
											heroList.AddRange(paraList);
										} else if (info.id == 4) {
											//技能
											for (int j = 0; j < paraList.Count; j++) {
												uint id = paraList[j];
												TaixuMirageMasterInfo masterInfo = masterList.Find(p => p.id == id);
												if (masterInfo != null) {
													masterEnableList.Add(masterInfo);
												}
											}
										}
									}
								}
							}
						}
					}

					if (result.Data["PathList"] != null) {
						SpObject[] objs = SpUtil.ToSpObjectArray(result.Data["PathList"]);
						if (objs != null) {
							for (int i = 0; i < objs.Length; i++) {
								// Each step's index is 1-based and equals its position in the
								// path.
								TaixuMirageFightInfo info = TaixuMirageFightInfo.CreateFromProto(objs[i], fightList.Count + 1);
								fightList.Add(info);
							}
						}
					}

					// These are spent counts, not remaining ones; movePonit and GetLastSkillPoint
					// derive what is left.
					if (result.Data["SkillPoint"] != null) {
						useSkillPoint = result.Data["SkillPoint"].AsUint();
					} if (result.Data["Point"] != null) {
						_useMovePoint = result.Data["Point"].AsInt();
					} if (result.Data["ExtraPoint"] != null) {
						_extraMovePoint = result.Data["ExtraPoint"].AsInt();
					}
					if (result.Data["Type"] != null) {
						duplicateType = result.Data["Type"].AsInt();
					}
					//Buff
					if (result.Data["Buff"] != null) {
						// Buff ids with no event definition are dropped silently.
						List<uint> buffs = SpUtil.ToUintList(result.Data["Buff"]);
						for (int i = 0; i < buffs.Count; i++) {
							TaixuMirageEventDefinition buffDef = TaixuMirageFightDefined.GetInstance().GetEventDef(buffs[i]);
							if (buffDef != null) {
								buffList.Add(buffDef);
							}
						}
					}
					//炼金炉
					if (result.Data["FurnaceList"] != null) {
						SpObject[] objs = SpUtil.ToSpObjectArray(result.Data["FurnaceList"]);
						if (objs != null) {
							for (int i = 0; i < objs.Length; i++) {
								TaixuMirageAlchemyInfo info = TaixuMirageAlchemyInfo.CreateFromProto(objs[i]);
								AlchemyInfoList.Add(info);
							}
						}
					}
					// These run after every list is filled: RefreshTimer needs the furnaces,
					// SetGuide reads fightList, and GetTimeoutInvoke immediately collects any due
					// buildings before listeners are notified.
					RefreshTimer();
					SetGuide();
					GetTimeoutInvoke();
					DispatchInfoInitBack();
				});
			}
		}

		/// <summary>
		/// Only a hero assigned to building 1 whose previous rank met extendHeroStar is dropped.
		/// This change is local only; no server message is sent.
		/// </summary>
		private static void OnHeroFallback(HeroInfo heroInfo, HeroInfo oldInfo)
		{
			if (heroList.Contains(heroInfo.uid)) {
				if (oldInfo.rank >= HotProjectDefined.extendHeroStar) {
					heroList.Remove(heroInfo.uid);
					DispatchChangeHero(null, new List<uint>() { heroInfo.uid });
				}
			}
		}

		/// <summary>
		/// Once the unlock level is reached, Init swaps this hook for the fallback hook and loads
		/// the data.
		/// </summary>
		private static void OnLevelUpgrade(uint arg1, uint arg2) {
			if (LevelOpenVerify.IsOpen(FuncFixedId.Taixu, false)) {
				Init();
			}
		}

		/// <summary>
		/// For a building whose level type is 5, item capture opens before the request and the
		/// captured list is shown in the callback.
		/// </summary>
		public static void ReqBuildLevelUp(uint id, uint levelAdd) {
            TaixuMirageBuildInfo tinfo = GetBuildInfoById(id);
            if (tinfo != null && tinfo.levelDef != null)
            {
                byte type = tinfo.levelDef.type;
                //铸造的
                if (5 == type)
                {
                    PropertyManager.OpenGet();
                }
            }
			SocketConnection.SendAsyncDiscRetry("c4174", new SpTable("Id", id, "LevelUp", levelAdd), (result) => {
				// An existing building gains levelAdd levels. A missing one (not 1 or 2, which
				// GetBuildInfoById creates) is added at level 1 with the current time. A LastTime
				// from the server then overrides lastTime either way.
				TaixuMirageBuildInfo info = GetBuildInfoById(id);
				if (info != null) {
					info.level = info.level + levelAdd;
				} else {
					info = new TaixuMirageBuildInfo() { id = id, level = 1 };
					info.lastTime = TimeManager.GetServerLocalDateTime();
					infoList.Add(info);
				}
				if (result != null && result.Data != null && result.Data["LastTime"] != null) {
					info.lastTime = TimeUtil.ToServerLocalDateTime(result.Data["LastTime"].AsLong());
				}

				if (info != null && info.levelDef != null) {
					byte type = info.levelDef.type;
					//铸造的
					if (5 == type) {
						PropertyManager.ShowItemList(string.Empty);
					}
				}
				DispatchBuildLevelUp(id);
				HotfixEventUtil.DispatchEvent("TaixuUp");
			});
		}

		/// <summary>
		/// Selects type-5 buildings whose elapsed seconds since lastTime exceed param3. Example:
		/// param3 "3600" and lastTime two hours ago gives 7200 &gt; 3600, so the building is
		/// included.
		/// </summary>
		public static void GetBuildAllAward() {
			List<uint> ids = new List<uint>();
			for (int i = 0; i < infoList.Count; i++) {
				TaixuMirageBuildInfo info = infoList[i];

				if (info != null) {
					TaixuMirageBuildLvDefinition def = info.levelDef;
					if (def != null) {
						if (def.type == 5) {
							int secends = def.param3.ToInt32();
							if ((int)(TimeManager.GetServerLocalDateTime() - info.lastTime).TotalSeconds > secends) {
								ids.Add(info.id);
							}
						}
					}
				}
			}
			if (ids.Count > 0) {
				// isGet is the inverse of canGetMine, so the item list is shown here only when no
				// mine-collection step follows this one.
				bool canGetMine = TaiXuMirageMineManager.CanGet();
				ReqBuildAwardGet(ids,!canGetMine, canGetMine);
			} else {
				if (TaiXuMirageMineManager.CanGet()) {
					TaiXuMirageMineManager.ReqGetOutput(false);
				}
			}

		}
		//建筑产出请求
		public static void ReqBuildAwardGet(List<uint> ids, bool isGet, bool isGetMine = false) {
			// Recorded before sending so that SetAutomaticGet can tell a request has just gone
			// out.
			reqGetTime = TimeManager.GetServerLocalDateTime();
			if (isGet | isGetMine) {
				PropertyManager.OpenGet();
			}
			// Sends a copy, so the caller's list is not referenced by the message.
			List<uint> idList = new List<uint>();
			for (int i = 0; i < ids.Count; i++) {
				idList.Add(ids[i]);
			}
			SocketConnection.Send("c4175", new SpTable("Id", new SpList<uint>(idList)), (result) => {
				LogUtil.TransformNetMesage(result.Data, "");
				if (result.Data["BuildList"] != null) {
					SpObject[] objs = SpUtil.ToSpObjectArray(result.Data["BuildList"]);
					if (objs != null) {
						for (int i = 0; i < objs.Length; i++) {
							SpObject buildObj = objs[i];
							if (buildObj["Id"] != null && buildObj["LastTime"] != null) {
								TaixuMirageBuildInfo info = GetBuildInfoById(buildObj["Id"].AsUint());
								if (info != null) {
									info.lastTime = TimeUtil.ToServerLocalDateTime(buildObj["LastTime"].AsLong());
								}
							}
						}
					}
				}
				// While automatic collection is on, each reply re-arms the timer with at least 30
				// seconds of delay.
				if (isAutomaticGet) {
					SetAutomaticGet(30);
				}
				if (isGet) {
					PropertyManager.ShowItemList(string.Empty);
				}
				if (isGetMine) {
					TaiXuMirageMineManager.ReqGetOutput(true);
				}
				DispatchBuildAwardGet();
			});
		}
		//铸造台增加英雄
		public static void ReqBuildAddHero(List<uint> AddHeroUid, List<uint> RemoveHeroUid) {
			// Nothing is sent when both lists are null or empty. heroList only changes after the
			// server acknowledges, and AddRange does not skip uids already present.
			bool hasAdd = AddHeroUid != null && AddHeroUid.Count != 0;
			bool hasRemove = RemoveHeroUid != null && RemoveHeroUid.Count != 0;
			if (!hasAdd && !hasRemove) {
				return;
			}
			SpTable sp = new SpTable();
			if (hasAdd) {
				sp.Insert("AddUid", new SpList<uint>(AddHeroUid));
			}
			if (hasRemove) {
				sp.Insert("DelUid", new SpList<uint>(RemoveHeroUid));
			}
			SocketConnection.SendAsyncDiscRetry("c4176", sp, (result) => {
				if (AddHeroUid != null) {
					heroList.AddRange(AddHeroUid);
				}
				if (RemoveHeroUid != null) {
					foreach (uint uid in RemoveHeroUid) {
						heroList.Remove(uid);
					}
				}
				DispatchChangeHero(AddHeroUid, RemoveHeroUid);
			});
		}
		//技能升级
		public static void ReqMasterLevelUp(uint id) {
			// The cost is read at the current level before incrementing. Example: a master at
			// level 2 adds levelDefine[2].costPointNum and becomes level 3. A master not yet in
			// the list pays levelDefine[0] and starts at level 1.
			SocketConnection.SendAsyncDiscRetry("c4177", new SpTable("Id", id), (result) => {
				TaixuMirageMasterInfo info = masterList.Find(p => p.id == id);
				if (info != null) {
					useSkillPoint += TaixuMirageTalentDefined.GetInstance().GetDef(id).levelDefine[(int)info.level].costPointNum;
					info.level++;
				} else {
					info = new TaixuMirageMasterInfo();
					useSkillPoint += TaixuMirageTalentDefined.GetInstance().GetDef(id).levelDefine[0].costPointNum;
					info.level = 1;
					info.id = id;
					masterList.Add(info);
				}
				DispatchMasterLevelUp(id);
			});
		}
		public static void ReqAddMaster(uint id, bool isAdd) {
			// On add, the master goes into seat curChooseMasterSeatIndex, so that index must be
			// set before calling. On removal, the seat is set to null so the other seats keep
			// their indices.
			SocketConnection.SendAsyncDiscRetry("c4178", new SpTable("Id", id, "IsAdd", isAdd), (result) => {
				if (isAdd) {
					TaixuMirageMasterInfo masterInfo = masterList.Find(p => p.id== id);
					if(masterInfo!= null) {
						InsertMasterInfoEnable(curChooseMasterSeatIndex, masterInfo);
					}
					DispatchAddMaster(id);
				} else {
					TaixuMirageMasterInfo masterInfo = masterEnableList.Find(p => p != null&&p.id == id);
					int index = masterEnableList.IndexOf(masterInfo);
					if (index != -1) {
						masterEnableList[index] = null;
					}
					DispatchRemoveMaster(id);
				}
			});
		}
		public static bool IsAddHero(uint uid) {
			return heroList.Contains(uid);
		}

		/// <summary>
		/// Levels go to zero but the entries stay in masterList; all seats are emptied and spent
		/// points are reset.
		/// </summary>
		public static void ReqMasterReset() {
			SocketConnection.SendAsyncDiscRetry("c4183", null, (result) => {
				for (int i = 0; i < masterList.Count; i++) {
					masterList[i].level = 0;
				}
				masterEnableList.Clear();
				useSkillPoint = 0;
				DispatchMasterReset();
				
			});
		}

		#region 战斗

		/// <summary>
		/// Seat that the next ReqAddMaster fills.
		/// </summary>
		public static uint curChooseMasterSeatIndex;
		public static bool isGuide;

		/// <summary>
		/// Builds tutorial steps locally with no server call: path lengths 0 to 3 produce types 1
		/// to 4 with fixed contents. Any later call appends a step with default fields.
		/// </summary>
		public static TaixuMirageFightInfo GuideMove(int pos) {
			TaixuMirageFightInfo fightInfo = new TaixuMirageFightInfo();
			if (fightList.Count == 0) {
				fightInfo.point = pos;
				fightInfo.type = 1;
				fightInfo.idList = new List<int>();
			} else if (fightList.Count == 1) {
				fightInfo.point = pos;
				fightInfo.type = 2;
				fightInfo.idList = new List<int>() { 10010, 1 };
				fightInfo.state = -1;
			} else if (fightList.Count == 2) {
				fightInfo.point = pos;
				fightInfo.type = 3;
				fightInfo.shopList = new List<TaixuMirageFightShopInfo>();
				for (int i = 0; i < 3; i++) {
					TaixuMirageFightShopInfo info = new TaixuMirageFightShopInfo();
					info.pos = i + 1;
					fightInfo.shopList.Add(info);
				}
			} else if (fightList.Count == 3) {
				fightInfo.point = pos;
				fightInfo.type = 4;
				fightInfo.idList = new List<int>() { 5 };
				fightInfo.state = 1;
			}
			fightList.Add(fightInfo);
			HotfixEventUtil.DispatchEvent("TaixuFightMove");
			return fightInfo;
		}

		/// <summary>
		/// The server gets a 1-based Pos, while the local point keeps the 0-based pos when the
		/// reply carries no point.
		/// </summary>
		public static void ReqFightMove(int id, int pos) {
			PropertyManager.OpenGet();
			SocketConnection.SendAsyncDiscRetry("c4180", new SpTable("Id", id, "Pos", pos + 1), (result) => {
				// Must be read before the new step is appended, because isSelectNext inspects the
				// last step.
				bool lastSelectNext = isSelectNext;
				TaixuMirageFightInfo fightInfo = TaixuMirageFightInfo.CreateFromProto(result.Data, fightList.Count + 1);
				fightList.Add(fightInfo);
				if (fightInfo.point == 0) {
					fightInfo.point = pos;
				}

				if (duplicateType == 0) {
					duplicateType = id;
				}
				// A normal move costs one point. A move following a select-next step is free and
				// instead removes type-2 buffs.
				if (!lastSelectNext) {
					_useMovePoint++;
				} else {
					buffList.RemoveAll(p => p.type == 2);
				}
				// Type-4 steps are marked done locally. Type-1 steps consume type-3 buffs and
				// type-3 steps consume type-5 buffs.
				if (fightInfo.type == 4) {
					fightInfo.state = 1;
				} else {
					if (fightInfo.type == 1) {
						buffList.RemoveAll(p => p.type == 3);
					} else if (fightInfo.type == 3) {
						buffList.RemoveAll(p => p.type == 5);
					}
				}
				PropertyManager.ShowItemList(string.Empty);
				DispatchFightMove(fightInfo);
				SetEvent(fightInfo);
			});
		}

		/// <summary>
		/// Only type-4 steps with ids apply an event. Type-1 events add their param to the extra
		/// moves. Types 3 and 4 stack, and every other type replaces any existing buff of the same
		/// type. Example: while a type-2 buff is held, a new type-2 event replaces it.
		/// </summary>
		private static void SetEvent(TaixuMirageFightInfo fightInfo) {
			if (fightInfo.type == 4 && fightInfo.idList.Count > 0) {
				uint eventId = (uint)fightInfo.idList[0];
				TaixuMirageEventDefinition def = TaixuMirageFightDefined.GetInstance().eventList.Find(p => p.id == eventId);
				if (def != null) {
					if (def.type == 1) {
						_extraMovePoint += (int)def.param;
					} else {
						if (def.type != 3 && def.type != 4) {
							buffList.RemoveAll(p => p.type == def.type);
						}
						buffList.Add(def);
					}
				}
			}
		}

		/// <summary>
		/// A held type-4 buff means the battle is won without being watched, so the fight view is
		/// never prepared. An inherited fight costs one move point.
		/// </summary>
		public static void ReqFight(TaixuMirageFightInfo info, bool isInherit, bool isSkip, SceneFightDefinition sceneDef) {
			//检查buff 预判
			bool isDirectWin = buffList.FindIndex(p => p.type == 4) != -1;
			if (!isDirectWin) {
				FightManager.AddLookFight();
			}
			SocketConnection.SendAsyncDiscRetry("c4181", new SpTable("IsInherit", isInherit), (result) => {
				if (isInherit) {
					_useMovePoint++;
				}
				bool isWin = false;
				if (result.Data != null && result.Data["IsWin"] != null) {
					isWin = result.Data["IsWin"].AsBoolean();
				}
				if (isWin) {
					info.state = 1;
				} else {
					info.state = 0;
					// On a loss, the monsters' remaining HP text is stored on the step.
					if (result.Data != null && result.Data["Monster"] != null) {
						string hpListStr = result.Data["Monster"].AsString();
						TaixuMirageFightInfo.SetHpList(info, hpListStr);
					}
				}

				resultInfo = BattleResultInfo.CreateFromProto_3195(result.Data);
				resultInfo.sceneType = (int)FightWayType.Aventure;
				resultInfo.isWin = isWin;
				bool skip = false;
				// A server-side skip consumes one type-4 buff.
				if (result.Data != null && result.Data["IsSkip"] != null) {
					skip = result.Data["IsSkip"].AsBoolean();
					if (skip) {
						int getIndex = buffList.FindIndex(p => p.type == 4);
						if (getIndex != -1) {
							buffList.RemoveAt(getIndex);
						}
					}
				}
				// Any kind of skip goes straight to the result panel and tears down the prepared
				// fight view; otherwise the fight is played.
				if (isSkip|| isDirectWin|| skip) {
					resultInfo.isSkipFight = true;
					if (isDirectWin) {
						resultInfo.passHotData["hideDate"] = "1";
					}
					FightManager.RemoveLookFight();
					UIManager.HideModule("FightSettingPanel2", true);
					UIManager.ShowModule("AdventureResultPanel", resultInfo);
				} else {
					FightManager.LookFight(new SceneFightInfo() { fightWayType = (int)FightWayType.Aventure, sceneDef = sceneDef });
				}
				DispatchFightFinish();
			});
		}

		public static void ReqFightShopBuy(TaixuMirageFightShopInfo shopInfo) {
			PropertyManager.OpenGet();
			// The item is marked bought only after the server replies.
			SocketConnection.SendAsyncDiscRetry("c4182", new SpTable("Step", shopInfo.step, "Pos", shopInfo.pos), (result) => {
				if (shopInfo != null) {
					shopInfo.isGet = true;
				}
				DispatchFightShopBuy();
				PropertyManager.ShowItemList(string.Empty);
			});
		}

		/// <summary>
		/// 批量购物
		/// </summary>
		/// <param name="infos"></param>
		public static void ReqFightShopsBuy(List<TaixuMirageFightShopInfo> infos) {
			List<SpObject> sps = new List<SpObject>();
			foreach (TaixuMirageFightShopInfo info in infos) {
				SpTable sp = new SpTable();
				sp.Insert("Step", info.step);
				sp.Insert("Pos", info.pos);
				sps.Add(sp);
			}
			PropertyManager.OpenGet();
			SocketConnection.SendAsyncDiscRetry("c4314", new SpTable("ShopList", new SpList<SpObject>(sps)), (result) => {
				foreach (TaixuMirageFightShopInfo info in infos) {
					info.isGet = true;
				}
				DispatchFightShopBuy();
				PropertyManager.ShowItemList(string.Empty);
			});
		}
		#endregion
		/// <summary>
		/// Only the zero-hour reset reloads everything, then listeners are told.
		/// </summary>
		private static void TimeReset(TimeResetType type) {
			if (type == TimeResetType.Zero) {
				Init();
				DispatchBuildTimeReset();
			}
		}

		public static void StopAutomaticGet() {
			isAutomaticGet = false;
			Tick.RemoveTimeoutInvoke(GetTimeoutInvoke);
		}

		/// <summary>
		/// Finds the earliest time any type-1 or type-3 building becomes collectable (lastTime plus
		/// one minute), using now if one is already due. The wait is at least minTime, and at least
		/// one second if a request went out under a second ago and minTime is below 1. Example: due
		/// in 20 s with minTime 30 waits 30 s. Already due with minTime 0.1 and the last request
		/// 0.5 s ago waits 1 s. No type-1 or type-3 building means no timer.
		/// </summary>
		public static void SetAutomaticGet(float minTime = 0.1f) {
			Tick.RemoveTimeoutInvoke(GetTimeoutInvoke);
			isAutomaticGet = true;
			DateTime time = TimeManager.GetServerLocalDateTime();
			DateTime minDataTime = DateTime.MaxValue;
			for (int i = 0; i < infoList.Count; i++) {
				TaixuMirageBuildInfo buildInfo = infoList[i];
				TaixuMirageBuildLvDefinition def = buildInfo.levelDef;
				if (def != null) {
					if (def.type == 1 || def.type == 3) {
						DateTime getMin = buildInfo.lastTime.AddMinutes(1);
						if (getMin > time) {
							if (getMin < minDataTime) {
								minDataTime = getMin;
							}
						} else {
							minDataTime = time;
						}
					}
				}
			}
			if (minDataTime != DateTime.MaxValue) {
				TimeSpan span = minDataTime - time;
				double totalSeconds = span.TotalSeconds;
				double invokeTime = (time - reqGetTime).TotalSeconds;
				double afterTime = minTime;
				if (invokeTime <= 1 && minTime < 1) {
					afterTime = 1;
				}
				if (totalSeconds < afterTime) {
					totalSeconds = afterTime;
				}
				Tick.AddTimeoutInvoke(GetTimeoutInvoke, (float)totalSeconds);
			}

		}

		/// <summary>
		/// Collects the levelDef ids of type-1 and type-3 buildings that are at least one minute
		/// past lastTime and requests them without an item popup. If none are due, it re-arms with
		/// a one-second floor while automatic collection is on.
		/// </summary>
		private static void GetTimeoutInvoke() {
			DateTime time = TimeManager.GetServerLocalDateTime();
			List<uint> ids = new List<uint>();
			for (int i = 0; i < infoList.Count; i++) {
				TaixuMirageBuildInfo buildInfo = infoList[i];
				TaixuMirageBuildLvDefinition def = buildInfo.levelDef;
				if (def != null) {
					if (def.type == 1 || def.type == 3) {
						if (buildInfo.lastTime.AddMinutes(1) <= time) {
							ids.Add(def.id);
						}
					}
				}
			}
			if (ids.Count > 0) {
				ReqBuildAwardGet(ids, false);
			} else {
				if (isAutomaticGet) {
					SetAutomaticGet(1);
				}
			}
		}

		#region 炼金炉
		/// <summary>
		/// An endTime of 0 marks a furnace that is idle or already collected; otherwise it is the
		/// server timestamp when the run finishes.
		/// </summary>
		public static List<TaixuMirageAlchemyInfo> AlchemyInfoList = new List<TaixuMirageAlchemyInfo>();

		/// <summary>
		/// Cache keyed by startTime and filled by ReqPropLogInfo.
		/// </summary>
		public static List<TaixuMiragePropLogInfo> propLogInfo = new List<TaixuMiragePropLogInfo>();
        //一键领取
        public static void ReqAlchemyGetAll() {
			PropertyManager.OpenGet();
			if (getAlchemyTemp.Count > 0) {
				return;
			}
			
			getAlchemyTemp.Clear();
			DateTime time = TimeManager.GetServerLocalDateTime();
			foreach (TaixuMirageAlchemyInfo info in AlchemyInfoList) {
				if (info.endTime != 0) {
					if ((time - TimeUtil.ToServerLocalDateTime(info.endTime)).TotalSeconds > 0) {
						Debugger.Log("需要领取" + info.id);
						getAlchemyTemp.Add(info.id);
					}
				}
			}
			if (getAlchemyTemp.Count > 0) {
				// Removing before adding keeps exactly one OnGetAlchemy subscription.
				OnGetAlchemyAward -= OnGetAlchemy;
				OnGetAlchemyAward += OnGetAlchemy;
				GetAlchemyAll();
			}
		}
		/// <summary>
		/// Requests only the head of the queue, with single false so no popup is shown for each
		/// furnace.
		/// </summary>
		public static void GetAlchemyAll() {
			if(getAlchemyTemp.Count > 0) {
				Debugger.Log("领取" + getAlchemyTemp[0]);
				ReqGetAlchemyAward(getAlchemyTemp[0], false);
			}
		}

		/// <summary>
		/// Runs through DispatchGetAlchemyAward after each collection reply: it pops the finished
		/// head and requests the next. When the queue is empty it unsubscribes itself and shows the
		/// captured item list.
		/// </summary>
		public static void OnGetAlchemy() {
			if(getAlchemyTemp.Count > 0) {
				getAlchemyTemp.RemoveAt(0);
			}
			if (getAlchemyTemp.Count > 0) {
				GetAlchemyAll();
			} else {
				OnGetAlchemyAward -= OnGetAlchemy;
				PropertyManager.ShowItemList(string.Empty);
			}
		}

		/// <summary>
		/// Uses the same readiness test as ReqAlchemyGetAll: a running furnace whose end time has
		/// passed.
		/// </summary>
		public static int GetCanGetAlchemyCount() {
			int count = 0;
			DateTime time = TimeManager.GetServerLocalDateTime();
			foreach (TaixuMirageAlchemyInfo info in AlchemyInfoList) {
				if (info.endTime != 0) {
					if ((time - TimeUtil.ToServerLocalDateTime(info.endTime)).TotalSeconds > 0) {
						count++;
					}
				}
			}
			return count;
		}
		//领取某个炼金炉
		public static void ReqGetAlchemyAward(uint id, bool single = true) {
			// The furnace is reset to idle and its run count cleared before listeners are
			// notified. The count is kept locally to build the popup.
			SocketConnection.SendAsyncDiscRetry("c4214", new SpTable("Id", id), (result) => {
				TaixuMirageAlchemyInfo alchemyInfo = AlchemyInfoList.Find(p => p.id == id);
				if (alchemyInfo == null) {
					Debugger.LogError("不应该找不到");
				}
				alchemyInfo.endTime = 0;
				int times = alchemyInfo.times;
				alchemyInfo.times = 0;
				DispatchGetAlchemyAward();
				if (single && result.Data != null) {
					List<ItemGetInfo> items = new List<ItemGetInfo>();
					SpObject[] objs = result.Data.ToArray();
					if (objs != null) {
						for (int i = 0; i < objs.Length; i++) {
							SpObject itemObj = objs[i];
							if (itemObj["Id"] != null && itemObj["Count"] != null && itemObj["Type"] != null) {
								ItemGetInfo info = new ItemGetInfo();
								info.id = itemObj["Id"].AsUint();
								info.count = itemObj["Count"].AsLong();
								info.type = itemObj["Type"].AsByte();
								if (info.count > 0) {
									items.Add(info);
								}
							}
						}
					}
					// Configured awards are scaled by the run count and inserted at the front.
					// Example: awardNums[i] 5 with 3 runs shows 15.
					if (times != 0) {
						TaixuMirageAlchemyDefinition def = TaixuMirageAlchemyDefined.GetInstance().GetDef(id);
						if (def != null) {
							for (int i = 0; i < def.awardIds.Length; i++) {
								ItemGetInfo info = new ItemGetInfo();
								info.id = def.awardIds[i];
								info.count = def.awardNums[i] * times;
								info.type = (byte)OpenFuncType.TaixuAlchemyOutput;
								items.Insert(0, info);
							}
						}
					}
					if (items.Count > 0) {
						UIManager.ShowModule("ItemGetPanel", string.Empty, items, (byte)AwardGetPropertyType.Normal);
					}
				}
			});
		}

		public static TaixuMirageAlchemyInfo GetAlchemyInfo(uint id) {
			return AlchemyInfoList.Find(p=>p.id== id);
		}

		/// <summary>
		/// Checks run in order: building 8 exists, this furnace is not running, the limit award has
		/// room for the requested runs, running furnaces are below building 8's param1, and every
		/// cost item is affordable. True is returned only when all of them pass; tips appear only
		/// if showTips is set.
		/// </summary>
		public static bool VerifyUseAlchemy(uint id, bool showTips, int times) {
			//先确认是否已解锁铸魂赋灵
			TaixuMirageBuildDefinition buildDef = TaixuMirageBuildDefined.GetInstance().GetDef(8);
			TaixuMirageBuildInfo info = infoList.Find(p => p.id == 8);
			if (info == null) {
				if (showTips) {
					UIManager.ShowFloatTips(string.Format(LangDefined.GetText("{0}未解锁"), buildDef.name));
				}
				return false;
			}
			TaixuMirageAlchemyInfo alchemyInfo = GetAlchemyInfo(id);
			if (alchemyInfo != null && alchemyInfo.endTime != 0) {
				if (showTips) {
					UIManager.ShowFloatTips(string.Format(LangDefined.GetText("该炼金炉正在使用"), buildDef.name));
				}
				return false;
			}
			TaixuMirageAlchemyDefinition def = TaixuMirageAlchemyDefined.GetInstance().GetDef(id);
			if (def.limitAwardId != 0) {
				bool isLimit;
				int counetLimit = AwardManager.GetAwardIsLimit(def.limitAwardId, out isLimit);
				// Example: cap 5, 3 already used and 3 requested gives 6 > 5, so the check fails.
				if (isLimit && AwardManager.GetTimes(def.limitAwardId) + times > counetLimit) {
					if (showTips) {
						UIManager.ShowFloatTips(string.Format(LangDefined.GetText("该炼金炉超过最大使用次数")));
					}
					return false;
				}
			}

			TaixuMirageBuildLvDefinition lvDef = TaixuMirageBuildDefined.GetInstance().GetLevelDef(8, info.level);
			if (GetCurrentUsingAlchemyNumber() < lvDef.param1.ToInt32()) {
				bool hadNoCost = false;
				string str = "";
				TaixuMirageBuildInfo build = GetBuildInfoById(8);
				float param = 1;
				if(build != null && build.levelDef != null) {
					param = build.levelDef.param3.ToFloat();
				}
				for (int i = 0; i < def.costIds.Length; i++) {
					uint costId = def.costIds[i];
					// Each cost is floored after applying building 8's param3 factor, then
					// multiplied by runs. Example: cost 10, factor "0.8", 3 runs gives 8 × 3 = 24.
					long cost = (long)Mathf.Floor(def.costNums[i] * param) * times;
					if (ItemManager.GetItemCount(costId) < cost) {
						hadNoCost = true;
						// Every missing item is appended, so a single tip lists all shortfalls.
						str += string.Format(LangDefined.GetText(" {0}不足"), ItemDefined.GetInstance().GetItemName(costId));
					}
				}
				if (hadNoCost) {
					if (showTips) {
						UIManager.ShowFloatTips(str);
					}
				} else {
					return true;
				}

			} else {
				if (showTips) {
					UIManager.ShowFloatTips("已经达到最大使用数");
				}
			}
			return false;
		}
		/// <summary>
		/// Validates silently before sending. The run count is stored for the later reward popup,
		/// and the end time is taken from the reply, or now plus 100 when the reply has none,
		/// before the completion timer is rescheduled.
		/// </summary>
		public static void ReqUseAlchemy(uint id, int times) {
			if (VerifyUseAlchemy(id, false,times)) {
				SocketConnection.SendAsyncDiscRetry("c4213", new SpTable("Id", id, "Times", times), (result) => {
					TaixuMirageAlchemyInfo info = AlchemyInfoList.Find(p => p.id == id);
					if (info == null) {
						info = new TaixuMirageAlchemyInfo();
						info.id = id;
						AlchemyInfoList.Add(info);
					}
					info.times = times;
					if (result != null && result.Data["Time"] != null) {
						info.endTime = result.Data["Time"].AsLong();
					} else {
						info.endTime = 100 + TimeManager.serverLocalTimestamp;
					}
					RefreshTimer();
					DispatchUseAlchemy();
				});
			}
		}

		public static int GetCurrentUsingAlchemyNumber() {
			return AlchemyInfoList.FindAll(p => p.endTime > 0).Count;
		}

		/// <summary>
		/// Queue of furnace ids for batch collection; the head is the request currently in flight.
		/// </summary>
		private static List<uint> getAlchemyTemp = new List<uint>();
		#endregion

		/// <summary>
		/// Detaches listeners and timers but leaves the data in place; a later Init re-registers
		/// everything.
		/// </summary>
		public static void ReLogining() {
			TimeManager.RemoveTimeResetListener(TimeReset);
			Tick.RemoveTimeoutInvoke(GetTimeoutInvoke);
			StopAutomaticGet();
			UserManager.OnLevelUpgrade -= OnLevelUpgrade;
		}

		//数据重置
		public static Action OnBuildTimeReset;
		static void DispatchBuildTimeReset() {
			if (OnBuildTimeReset != null) {
				OnBuildTimeReset();
			}
		}
		//建筑升级
		public static Action<uint> OnBuildLevelUp;
		static void DispatchBuildLevelUp(uint id) {
			if (OnBuildLevelUp != null) {
				OnBuildLevelUp(id);
			}
		}
		//建筑收获
		public static Action OnBuildAwardGet;
		private static void DispatchBuildAwardGet() {
			if (OnBuildAwardGet != null) {
				OnBuildAwardGet();
			}
		}
		//改变英雄
		public static Action<List<uint>, List<uint>> OnBuildHeroChange;
		private static void DispatchChangeHero(List<uint> addheroUid, List<uint> RemoveHeroUid) {
			if (OnBuildHeroChange != null) {
				OnBuildHeroChange(addheroUid, RemoveHeroUid);
			}
		}
		//升级技能
		public static Action<uint> OnMasterLevelUp;
		static void DispatchMasterLevelUp(uint masterId) {
			if (OnMasterLevelUp != null) {
				OnMasterLevelUp(masterId);
			}
		}

        public static Action OnEnableMasterChange;

        /// <summary>
        /// Also raised after every seat add or removal, so listeners only need this event to track
        /// seat changes.
        /// </summary>
        public static void DispatchEnableMasterChange() {
            OnEnableMasterChange?.Invoke();
        }

        //增加技能
        public static Action<uint> OnAddMaster;
		static void DispatchAddMaster(uint masterId) {
			if (OnAddMaster != null) {
				OnAddMaster(masterId);
			}
			DispatchEnableMasterChange();
		}
		//下阵技能
		public static Action<uint> OnRemoveMaster;
		static void DispatchRemoveMaster(uint masterId) {
			if (OnRemoveMaster != null) {
				OnRemoveMaster(masterId);
			}
			DispatchEnableMasterChange();
		}
		//重置技能
		public static Action OnMasterReset;
		static void DispatchMasterReset() {
			if (OnMasterReset != null) {
				OnMasterReset();
			}
		}
		//探测
		public static Action<object> OnFightMove;
		static void DispatchFightMove(object fightInfo) {
			if (OnFightMove != null) {
				OnFightMove( fightInfo);
			}
		}
		//战斗结束
		public static Action OnFightFinish;
		static void DispatchFightFinish() {
			if (OnFightFinish != null) {
				OnFightFinish();
			}
		}
		//购买商店
		public static Action OnFightShopBuy;
		static void DispatchFightShopBuy() {
			if (OnFightShopBuy != null) {
				OnFightShopBuy();
			}
		}

		public static Action OnInfoInitBack;
		static void DispatchInfoInitBack() {
			if (OnInfoInitBack != null) {
				OnInfoInitBack();
			}
		}

		public static Action OnFightSetEvent;
		/// <summary>
		/// Raises both the local Action and the hotfix-side "TaixuEvent".
		/// </summary>
		public static void DispatchSetEvent() {
			if (OnFightSetEvent != null) {
				OnFightSetEvent();
			}
			HotfixEventUtil.DispatchEvent("TaixuEvent");
		}




		//使用炼金
		public static Action OnUseAlchemy;

		public static void DispatchUseAlchemy() {
			OnUseAlchemy?.Invoke();
		}
		//获得物品
		public static Action OnGetAlchemyAward;
		public static void DispatchGetAlchemyAward() {
			OnGetAlchemyAward?.Invoke();
		}
		//刷新定时器
		public static void RefreshTimer() {
			float minTime = float.MaxValue;
			bool hadAny = false;
			foreach (TaixuMirageAlchemyInfo alinfo in AlchemyInfoList) {
				if (alinfo.endTime != 0) {
					DateTime endTime = TimeUtil.ToServerLocalDateTime(alinfo.endTime);
					DateTime now = TimeManager.GetServerLocalDateTime();
					double passSeconds = (endTime - now).TotalSeconds;
					TaixuMirageAlchemyDefinition def = TaixuMirageAlchemyDefined.GetInstance().GetDef(alinfo.id);
					if (passSeconds >= 0) {
						hadAny = true;
						minTime = Math.Min(minTime, (float)passSeconds);
					}
				}
			}
			if (minTime > 0 &&hadAny) {
				Debugger.Log("下一个完成+"+ minTime);
				Tick.RemoveTimeoutInvoke(OnAlchemyFinsh);
				Tick.AddTimeoutInvoke(OnAlchemyFinsh, minTime + 1);
			}
		}

		/// <summary>
		/// Fires only once; another notice needs another RefreshTimer call.
		/// </summary>
		static void OnAlchemyFinsh() {
			DispatchOnNextAlchemyFinsh();
		}

		public static Action OnNextAlchemyFinsh;
		static void DispatchOnNextAlchemyFinsh() {
			Debugger.Log("炼金炉完成");
			OnNextAlchemyFinsh?.Invoke();
		}

		public static Action<TaixuMiragePropLogInfo> OnPropLogInfoBack;
		static void DispatchOnPropLogInfoBack(TaixuMiragePropLogInfo info) {
			OnPropLogInfoBack?.Invoke(info);
		}

		/// <summary>
		/// Reuses the cached entry for startTime and rebuilds its buildings from the reply. Rows
		/// are grouped by BuildId, then by (Type, Id), with Count summed. Example: two rows with
		/// the same building, type and id and counts 3 and 4 give one prop with 7. Listeners are
		/// notified only when the reply has data.
		/// </summary>
		public static void ReqPropLogInfo(long startTime, long endTime) {
			SocketConnection.SendAsyncDiscRetry("c4374", new SpTable("StartTime", startTime, "EndTime", endTime), (sp) => {
				if (sp.Data != null) {
					TaixuMiragePropLogInfo info = GetPropLogInfo(startTime);
					if (info == null) {
						info = new TaixuMiragePropLogInfo();
						propLogInfo.Add(info);
					}
					info.startTime = startTime;
					info.endTime = endTime;
					info.buildings.Clear();
					SpObject[] buildingArray = SpUtil.ToSpObjectArray(sp.Data["Array"]);
					if (buildingArray != null) {
						foreach (SpObject buildingObj in buildingArray) {
							if (buildingObj["BuildId"] != null) {
								uint buildId = buildingObj["BuildId"].AsUint();
								TaixuPropBuilding building = info.buildings.Find(p=>p.type== buildId);
								if (building == null) {
									building = new TaixuPropBuilding();
									info.buildings.Add(building);
									building.type = buildId;
								}
								if (buildingObj["Type"] != null) {
									uint propType = buildingObj["Type"].AsUint();
									PropInfo prop = null;
									if (buildingObj["Id"] != null) {
										uint id = buildingObj["Id"].AsUint();
										prop = building.propInfos.Find(p=>p.type== propType && p.id == id);
										if (prop == null) {
											prop = new PropInfo();
											prop.type = propType;
											prop.id = id;
											prop.count = 0;
											building.propInfos.Add(prop);
										}
									}
									if (buildingObj["Count"] != null) {
										uint count = buildingObj["Count"].AsUint();
										prop.count += count;

									}
								}
							}
						}
					}
					DispatchOnPropLogInfoBack(info) ;
				}
			});
		}
    }
}
