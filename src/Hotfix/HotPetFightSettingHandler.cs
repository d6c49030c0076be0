/*
 * Loads and saves the pet formation of a PetFightSettingHandler, choosing the path by fight way
 * type. Some types read from and write back to FightSettingInfo lists held as static fields on
 * HotFightSettingHandler, and others use FairArenaManager. Every remaining type goes to the first
 * entry of HotFightSettingHandler.moduleFightSettingHandlers that claims it, or else to the
 * wxb.Hotfix held in a __Hotfix_ field. The handler's private _petList and _maxNum fields and its
 * private methods are reached through ClassPrivateTool reflection. Pet data can travel on
 * PetInfo.emptyHotObject under the "PetNewInfo" key, which InsertUnit reads before it asks
 * PetNewManager.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Fight;
using Dalnoro.App.Pet;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using wxb;

namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease]
	[ReplaceType(typeof(PetFightSettingHandler))]
	public class HotPetFightSettingHandler
	{
		/// <summary>
		/// Raised after a save in each branch of SaveToServer that writes to a static formation
		/// list on HotFightSettingHandler, whether or not anything changed; it is not raised for
		/// fight way types 46, 50 or 104.
		/// </summary>
		public static Action OnPetSaveLoad;

		/// <summary>
		/// These are the fallbacks invoked with the same arguments when no branch and no module
		/// handler claims the call.
		/// </summary>
		private static wxb.Hotfix __Hotfix_LoadFromServer;
		private static wxb.Hotfix __Hotfix_SaveToServer;
		private static wxb.Hotfix __Hotfix_IsHaveHeroFormation;

		[ReplaceFunction]
		public static void LoadFromServer(PetFightSettingHandler handler, FightParam fightParam)
		{
			// Each dedicated branch clears the handler and copies fightParam.maxNum into the
			// private _maxNum before inserting, so units from an earlier scene cannot remain in
			// the list.
			if (fightParam.fightWayType == 103 || fightParam.fightWayType == 102)
			{
				handler.Clear();
				ClassPrivateTool.SetPrivateField(handler,"_maxNum", fightParam.maxNum, null);
				HotfixLoadFromFightSettingParamsBySnowZone(handler);
			}
			else if (fightParam.fightWayType == 109)
			{
				handler.Clear();
				ClassPrivateTool.SetPrivateField(handler,"_maxNum", fightParam.maxNum, null);
				HotfixLoadFromFightSettingParamsByNewMysteryAppend(handler);
			}
			else if (fightParam.fightWayType == 107 || fightParam.fightWayType == 106)
			{
				handler.Clear();
				ClassPrivateTool.SetPrivateField(handler,"_maxNum", fightParam.maxNum, null);
				HotfixLoadFromFightSettingParamsBySandGreen(handler);
			}
			else if(fightParam.fightWayType == 50 || fightParam.fightWayType == 46)
			{
				handler.Clear();
				ClassPrivateTool.SetPrivateField(handler,"_maxNum", fightParam.maxNum, null);
				HotfixLoadFromFightSettingParamsByFairArena(handler, fightParam.fightWayType);
			}
			else if (fightParam.fightWayType == 104)
			{
				handler.Clear();
				ClassPrivateTool.SetPrivateField(handler,"_maxNum", fightParam.maxNum, null);
				HotfixLoadFromFightSettingParamsByActivityTimelimitBoss(handler, fightParam);
			}
			else if (fightParam.fightWayType == 108)
			{
				handler.Clear();
				ClassPrivateTool.SetPrivateField(handler,"_maxNum", fightParam.maxNum, null);
				HotfixLoadFromFightSettingParamsByHeroPathPVE(handler);
			}
			else
			{
				// Module handlers are asked in list order, and only the first one whose
				// NeedHandleLoadPetFromServer returns true loads the pets.
				foreach (var moduleFightSettingHandler in HotFightSettingHandler.moduleFightSettingHandlers)
				{
					if (moduleFightSettingHandler.NeedHandleLoadPetFromServer(fightParam))
					{
						moduleFightSettingHandler.LoadPetFromServer(handler, fightParam);
						return;
					}
				}
				__Hotfix_LoadFromServer.Invoke(handler, fightParam);
			}
		}
		/// <summary>
		/// Inserts every valid pet of the FairArena formation. Entries with uid 0 or with no pet
		/// known to FairArenaManager are skipped. The pet data goes into emptyHotObject, so
		/// InsertUnit and the list item read the arena's copy and not PetNewManager's.
		/// </summary>
		static void HotfixLoadFromFightSettingParamsByFairArena(PetFightSettingHandler handler, int fightWayType)
		{
			FightSettingInfo data = App.FairArena.FairArenaManager.GetFormation(fightWayType);
			if (data != null)
			{
				for (int i = 0; i < data.petList.Count; i++)
				{
					FightPositionInfo item = data.petList[i];
					uint uid = item.uid;
					if (uid != 0)
					{
						PetNewInfo npcInfo = App.FairArena.FairArenaManager.GetPetInfoByUid(uid);
						if (npcInfo != null)
						{
							PetInfo petInfo = new PetInfo();
							petInfo.uid = uid;
							petInfo.emptyHotObject = new Dictionary<string, object>();
							petInfo.emptyHotObject["PetNewInfo"] = npcInfo;
							handler.InsertUnit(fightWayType, item.cellIndex, petInfo, false, false);
						}
					}
				}
			}
		}

		/// <summary>
		/// Only the first entry of snowZoneInfo.petList is looked at. It is inserted at its cell if
		/// its uid is non-zero and PetNewManager knows it, and otherwise nothing is inserted. Type
		/// 103 is used even when loading for 102.
		/// </summary>
		static void HotfixLoadFromFightSettingParamsBySnowZone(PetFightSettingHandler handler)
		{
			FightSettingInfo data = HotFightSettingHandler.snowZoneInfo;
			if (data != null)
			{
				for (int i = 0; i < data.petList.Count; i++)
				{
					uint uid = data.petList[i].uid;
					if (uid == 0 || PetNewManager.GetPetInfoByUid(uid) == null)
					{
						break;
					}

					PetInfo petInfo = new PetInfo();
					petInfo.uid = uid;
					handler.InsertUnit(103, data.petList[i].cellIndex, petInfo, false, false);
					return;
				}
			}
		}

		/// <summary>
		/// Same single-entry rule as the SnowZone loader, reading sandGreenInfo and inserting under
		/// type 107.
		/// </summary>
		static void HotfixLoadFromFightSettingParamsBySandGreen(PetFightSettingHandler handler)
		{
			FightSettingInfo data = HotFightSettingHandler.sandGreenInfo;
			if (data != null)
			{
				for (int i = 0; i < data.petList.Count; i++)
				{
					uint uid = data.petList[i].uid;
					if (uid == 0 || PetNewManager.GetPetInfoByUid(uid) == null)
					{
						break;
					}

					PetInfo petInfo = new PetInfo();
					petInfo.uid = uid;
					handler.InsertUnit(107, data.petList[i].cellIndex, petInfo, false, false);
					return;
				}
			}
		}

		/// <summary>
		/// Same single-entry rule, reading heroPathPVEInfo and inserting under type 108.
		/// </summary>
		static void HotfixLoadFromFightSettingParamsByHeroPathPVE(PetFightSettingHandler handler)
		{
			FightSettingInfo data = HotFightSettingHandler.heroPathPVEInfo;
			if (data != null)
			{
				for (int i = 0; i < data.petList.Count; i++)
				{
					uint uid = data.petList[i].uid;
					if (uid == 0 || PetNewManager.GetPetInfoByUid(uid) == null)
					{
						break;
					}

					PetInfo petInfo = new PetInfo();
					petInfo.uid = uid;
					handler.InsertUnit(108, data.petList[i].cellIndex, petInfo, false, false);
					return;
				}
			}
		}

		/// <summary>
		/// Same single-entry rule, reading NewMysteryAppend and inserting under type 109.
		/// </summary>
		static void HotfixLoadFromFightSettingParamsByNewMysteryAppend(PetFightSettingHandler handler)
		{
			FightSettingInfo data = HotFightSettingHandler.NewMysteryAppend;
			if (data != null)
			{
				for (int i = 0; i < data.petList.Count; i++)
				{
					uint uid = data.petList[i].uid;
					if (uid == 0 || PetNewManager.GetPetInfoByUid(uid) == null)
					{
						break;
					}

					PetInfo petInfo = new PetInfo();
					petInfo.uid = uid;
					handler.InsertUnit(109, data.petList[i].cellIndex, petInfo, false, false);
					return;
				}
			}
		}

		/// <summary>
		/// Builds a single pet from the PetNewInfo that the time-limit boss handler returns for the
		/// activity in fightParam.extraInfo. It is always placed at cell 21, whatever cellIndex
		/// that info carries.
		/// </summary>
		static void HotfixLoadFromFightSettingParamsByActivityTimelimitBoss(PetFightSettingHandler handler, FightParam fightParam)
		{
			var activityInfo = fightParam.extraInfo as App.Activity.ActivityInfo;
			PetNewInfo petNewInfo = null;
			App.Activity.HotfixActivityManager.activityTimeLimitBossHandler.GetHeroList(activityInfo.id,
				out petNewInfo);
			PetInfo petInfo = new PetInfo();
			petInfo.uid = petNewInfo.uid;
			petInfo.petId = petNewInfo.petId;
			petInfo.cellIndex = petNewInfo.cellIndex;
			petInfo.level = petNewInfo.level;
			if (petInfo.emptyHotObject == null)
			{
				petInfo.emptyHotObject = new Dictionary<string, object>();
			}

			petInfo.emptyHotObject["PetNewInfo"] = petNewInfo;
			handler.InsertUnit(104, 21, petInfo, false, false);
		}

		/// <summary>
		/// Adds the pet with this uid unless PetNewManager doesn't know it or _petList already
		/// holds that uid. A sceneType of 0 means the scene type is taken from data.fightWayType.
		/// </summary>
		[ReplaceFunction]
		private static void LoadFromFightSettingItem(PetFightSettingHandler handler,FightSettingInfo data, int sceneType, int cellIndex, uint uid)
		{
			PetNewInfo fightUnitInfo = PetNewManager.GetPetInfoByUid(uid);
			List<PetInfo> petList = ClassPrivateTool.GetPrivateField(handler,"_petList", null) as List<PetInfo>;

			if (fightUnitInfo != null && petList != null)
			{
				bool isContains = false;

				for (int i = 0; i < petList.Count; i++)
				{
					if (petList[i].uid == fightUnitInfo.uid)
					{
						isContains = true;
						break;
					}
				}

				if (!isContains)
				{
					if (sceneType == 0)
					{
						sceneType = data.fightWayType;
					}
					PetInfo petData = new PetInfo();
					petData.uid = fightUnitInfo.uid;
					petData.petId = fightUnitInfo.petId;
					handler.InsertUnit(sceneType, cellIndex, petData, false, false);
				}
			}
		}

		/// <summary>
		/// Returns true for any non-null info. A uid already in _petList is not appended again, but
		/// the passed info and its resolved PetNewInfo still take the new index, and
		/// DispatchAddFight still fires when asked.
		/// </summary>
		[ReplaceFunction]
		private static bool InsertUnit(PetFightSettingHandler handler, int sceneType, int index, PetInfo info, bool isShowTips = true, bool isDispatchEvent = true)
		{
			if (info != null)
			{
				bool canInsert = true;
				List<PetInfo> petList = ClassPrivateTool.GetPrivateField(handler,"_petList", null) as List<PetInfo>;
				if (petList != null && petList.Count > 0)
				{
					for (int i = 0; i < petList.Count; i++)
					{
						if (petList[i].uid == info.uid)
						{
							canInsert = false;
							break;
						}
					}
				}
				PetNewInfo petNewInfo = null;
				object petObj;
				// A PetNewInfo carried in emptyHotObject takes precedence, so pets that
				// PetNewManager does not hold (for example FairArena ones) still get their
				// cellIndex updated.
				if(info.emptyHotObject != null && info.emptyHotObject.TryGetValue("PetNewInfo",out petObj))
				{
					petNewInfo = petObj as PetNewInfo;
				}
				if (petNewInfo == null)
				{
					petNewInfo = PetNewManager.GetPetInfoByUid(info.uid);
				}
				if (petNewInfo != null)
				{
					petNewInfo.cellIndex = index;
				}
				if (canInsert)
				{
					petList.Add(info);
				}

				info.cellIndex = index;

				if (isDispatchEvent)
				{
					ClassPrivateTool.CallPrivateMethod(handler, "DispatchAddFight", new object[] {index, info});
				}

				return true;
			}

			// Only a null info reaches here, so the tip is about a missing unit.
			if (isShowTips)
			{
				UIManager.ShowFloatTips(LangDefined.GetText("不存在这个单位"));
			}

			return false;
		}

		/// <summary>
		/// The branches for 102/103, 106/107, 108 and 109 follow one pattern: clear petCacheDict,
		/// rebuild the formation, replace the cached list, show a tip when the first pet changed,
		/// raise OnPetSaveLoad, and return false.
		/// </summary>
		[ReplaceFunction]
		private static bool SaveToServer(PetFightSettingHandler handler, int sceneType)
		{
			if (sceneType == 102 || sceneType == 103)
			{
				handler.petCacheDict.Clear();
				bool result = false;
				var tmpNewParams = ClassPrivateTool.CallPrivateMethod(handler,"ParseToFightSettingParams",
					new object[] {sceneType}) as FightSettingInfo;
				// Only the first pet is compared. Old first uid 5 with an empty new list shows the
				// tip. Old 5 with a new first uid of 5 does not show it, even if later pets
				// differ. Old 0 with an empty new list does not show it.
				uint oldFirstPetUid = 0;
				if (HotFightSettingHandler.snowZoneInfo.petList.Count > 0)
				{
					oldFirstPetUid = HotFightSettingHandler.snowZoneInfo.petList[0].uid;
				}

				// The cached list is cleared before the new result is checked, so if
				// ParseToFightSettingParams yields null, the cache stays empty.
				HotFightSettingHandler.snowZoneInfo.petList.Clear();
				if (tmpNewParams != null)
				{
					if (tmpNewParams.petList == null || tmpNewParams.petList.Count == 0)
					{
						if (oldFirstPetUid != 0)
						{
							result = true;
						}
					}
					else
					{
						if (oldFirstPetUid != tmpNewParams.petList[0].uid)
						{
							result = true;
						}
						HotFightSettingHandler.snowZoneInfo.petList.AddRange(tmpNewParams.petList);
					}
				}

				if(result)
				{
					UIManager.ShowFloatTips(LangDefined.GetText("保存宠物阵容成功！"));
				}
				if(OnPetSaveLoad != null)
				{
					OnPetSaveLoad();
				}
				return false;
			}
			if (sceneType == 106 || sceneType == 107)
			{
				handler.petCacheDict.Clear();
				bool result = false;
				var tmpNewParams = ClassPrivateTool.CallPrivateMethod(handler,"ParseToFightSettingParams",
					new object[] {sceneType}) as FightSettingInfo;
				uint oldFirstPetUid = 0;
				if (HotFightSettingHandler.sandGreenInfo.petList.Count > 0)
				{
					oldFirstPetUid = HotFightSettingHandler.sandGreenInfo.petList[0].uid;
				}

				HotFightSettingHandler.sandGreenInfo.petList.Clear();
				if (tmpNewParams != null)
				{
					if (tmpNewParams.petList == null || tmpNewParams.petList.Count == 0)
					{
						if (oldFirstPetUid != 0)
						{
							result = true;
						}
					}
					else
					{
						if (oldFirstPetUid != tmpNewParams.petList[0].uid)
						{
							result = true;
						}
						HotFightSettingHandler.sandGreenInfo.petList.AddRange(tmpNewParams.petList);
					}
				}

				if(result)
				{
					UIManager.ShowFloatTips(LangDefined.GetText("保存宠物阵容成功！"));
				}
				if(OnPetSaveLoad != null)
				{
					OnPetSaveLoad();
				}
				return false;
			}
			if (sceneType == 50 || sceneType == 46)
			{
				var tmpNewParams = ClassPrivateTool.CallPrivateMethod(handler,"ParseToFightSettingParams",
					new object[] {sceneType}) as FightSettingInfo;
				// The FairArena formation is saved only when FightUtil.IsSettingModifier reports a
				// difference from the stored one, and true is returned only in that case.
				if (FightUtil.IsSettingModifier(App.FairArena.FairArenaManager.GetFormation(sceneType), tmpNewParams))
				{
					App.FairArena.FairArenaManager.SaveFormations(sceneType, tmpNewParams);
					return true;
				}

				return false;
			}
			
			// Type 104 is never saved.
			if (sceneType == 104)
			{
				return false;
			}
			
			if (sceneType == 108)
			{
				handler.petCacheDict.Clear();
				bool result = false;
				var tmpNewParams = ClassPrivateTool.CallPrivateMethod(handler,"ParseToFightSettingParams",
					new object[] {sceneType}) as FightSettingInfo;
				uint oldFirstPetUid = 0;
				if (HotFightSettingHandler.heroPathPVEInfo.petList.Count > 0)
				{
					oldFirstPetUid = HotFightSettingHandler.heroPathPVEInfo.petList[0].uid;
				}

				HotFightSettingHandler.heroPathPVEInfo.petList.Clear();
				if (tmpNewParams != null)
				{
					if (tmpNewParams.petList == null || tmpNewParams.petList.Count == 0)
					{
						if (oldFirstPetUid != 0)
						{
							result = true;
						}
					}
					else
					{
						if (oldFirstPetUid != tmpNewParams.petList[0].uid)
						{
							result = true;
						}
						HotFightSettingHandler.heroPathPVEInfo.petList.AddRange(tmpNewParams.petList);
					}
				}

				if(result)
				{
					UIManager.ShowFloatTips(LangDefined.GetText("保存宠物阵容成功！"));
				}
				if(OnPetSaveLoad != null)
				{
					OnPetSaveLoad();
				}
				return false;
			}
			
			if (sceneType == 109)
			{
				handler.petCacheDict.Clear();
				bool result = false;
				var tmpNewParams = ClassPrivateTool.CallPrivateMethod(handler,"ParseToFightSettingParams",
					new object[] {sceneType}) as FightSettingInfo;
				uint oldFirstPetUid = 0;
				if (HotFightSettingHandler.NewMysteryAppend.petList.Count > 0)
				{
					oldFirstPetUid = HotFightSettingHandler.NewMysteryAppend.petList[0].uid;
				}

				HotFightSettingHandler.NewMysteryAppend.petList.Clear();
				if (tmpNewParams != null)
				{
					if (tmpNewParams.petList == null || tmpNewParams.petList.Count == 0)
					{
						if (oldFirstPetUid != 0)
						{
							result = true;
						}
					}
					else
					{
						if (oldFirstPetUid != tmpNewParams.petList[0].uid)
						{
							result = true;
						}
						HotFightSettingHandler.NewMysteryAppend.petList.AddRange(tmpNewParams.petList);
					}
				}

				if(result)
				{
					UIManager.ShowFloatTips(LangDefined.GetText("保存宠物阵容成功！"));
				}
				if(OnPetSaveLoad != null)
				{
					OnPetSaveLoad();
				}
				return false;
			}

			// Same first-match order as in LoadFromServer, but here the module handler's own
			// result is returned.
			foreach (var moduleFightSettingHandler in HotFightSettingHandler.moduleFightSettingHandlers)
			{
				if (moduleFightSettingHandler.NeedHandleSaveToPetServer(sceneType))
				{
					return moduleFightSettingHandler.SavePetToServer(handler,sceneType);
				}
			}

			return (bool)__Hotfix_SaveToServer.Invoke(handler, sceneType);
		}

		/// <summary>
		/// Any hero in FightManager.fightSetting is enough to return true; only when there are none
		/// is the fallback asked.
		/// </summary>
		[ReplaceFunction]
		private static bool IsHaveHeroFormation(PetFightSettingHandler handler,int sceneType, FightSettingInfo newInfo)
		{
			if (FightManager.fightSetting.GetHeroCount() > 0)
			{
				return true;
			}

			return (bool)__Hotfix_IsHaveHeroFormation.Invoke(handler, sceneType, newInfo);
		}

		/// <summary>
		/// Heroes come from FightManager.fightSetting and go into data.list, while pets come from
		/// the handler's private _petList and go into data.petList. Null pets are skipped, and
		/// petId is stored as unitId.
		/// </summary>
		[ReplaceFunction]
		private static FightSettingInfo ParseToFightSettingParams(PetFightSettingHandler handler,int sceneType)
		{
			FightSettingInfo data = new FightSettingInfo();
			if (FightManager.fightSetting.heroList != null && FightManager.fightSetting.heroList.Count > 0)
			{
				for (var i = 0; i < FightManager.fightSetting.heroList.Count; i++)
				{
					HeroInfo heroInfo = FightManager.fightSetting.heroList[i];
					FightPositionInfo info = new FightPositionInfo();
					info.cellIndex = heroInfo.cellIndex;
					info.unitId = heroInfo.unitId;
					info.uid = heroInfo.uid;
					info.userId = heroInfo.userId;
					data.list.Add(info);
				}
			}
			
			List<PetInfo> petList = ClassPrivateTool.GetPrivateField(handler,"_petList", null) as List<PetInfo>;
			if (petList != null && petList.Count > 0)
			{
				for (var i = 0; i < petList.Count; i++)
				{
					PetInfo petInfo = petList[i];
					if (petInfo != null)
					{
						FightPositionInfo pInfo = new FightPositionInfo();
						pInfo.uid = petInfo.uid;
						pInfo.cellIndex = petInfo.cellIndex;
						pInfo.unitId = petInfo.petId;
						data.petList.Add(pInfo);
					}
				}
			}
			// fightWayType is set from sceneType so that the result records which scene it belongs
			// to.
			data.techId = handler.techId;

			data.fightWayType = sceneType;
			return data;
		}
	}
}
