/*
 * Sends hero requests to the server and applies each reply to the cached HeroInfo objects from
 * HeroManager. The requests cover the new-hero reward, rank-up with cost heroes, one-click
 * level-up, likes, energize skill groups and wearing equipment. Each request method builds an
 * SpTable payload and hands a callback closure to SocketConnection; the closure updates local
 * state, then raises one of the static Action fields or calls a HeroManager dispatch method by
 * name through ClassPrivateTool. Extra per-hero data is kept in the emptyHotObject dictionary
 * under the string keys "RankReturn", "Gem" and "MagicLib". A listener must subscribe to a static
 * action before the reply arrives, because a null action is skipped without error.
 */
using System;
using System.Collections.Generic;
using Qingame.Sproto;
using Qingame.Utils;
using Qingame.Utils.Pool;
using UnityEngine;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Unit;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Utils;

namespace Dalnoro.App
{
    /// <summary>
    /// Every member is static, so the callbacks and the two camp dictionaries are shared by all
    /// callers.
    /// </summary>
    class HotfixHeroManager
    {
		/// <summary>
		/// 一键升级回调 参数 uid
		/// </summary>
		public static Action<uint> OnOneClickLevelUp;

		/// <summary>
		/// 升阶结果回调 参数 uid数组
		/// </summary>
        public static Action<uint[]> act;

		/// <summary>
		/// 英雄点赞后的回调
		/// </summary>
		public static Action<uint> OnHeroLikeBack;

		/// <summary>
		/// 英雄切换专武组回调 index uid
		/// </summary>
		public static Action<int, uint> OnSwitchHeroEnergizeGroup;
        public static void ReqNewHeroAward(uint unitId)
        {
	        // No error callback is given, so the item list and the "HeroReqAwardEvent" dispatch
	        // happen only on a successful reply.
	        Action<SpRpcResult> callBack = delegate(SpRpcResult result)
	        {
		        PropertyManager.ShowItemList("", 1);
		        HotfixEventUtil.DispatchEvent("HeroReqAwardEvent", unitId);
	        };
	        // The uint id is cast to int for the payload, so a value above int.MaxValue is sent as
	        // a negative number.
	        SocketConnection.SendAsync(HotfixCommand.Hero_Response_Reward_4128, new SpTable(new object[]{"UnitId",(int)unitId}),callBack);
        }

        public static void ReqOnePutRank(List<SpObject> costs = null)
        {
	        // The reply's "Uids" lists the heroes that ranked up. Each of them gets its local rank
	        // raised by one, the gained items are shown, the quest trackers are told, and then the
	        // act listeners are called.
	        Action<SpRpcResult> callBack = delegate(SpRpcResult result)
	        {
		        #region 获取回退信息
		        uint[] uid = SpUtil.ToUintArray(result.Data["Uids"]);
		        List<HeroInfo> infoList = new List<HeroInfo>();
		        if(uid!=null && uid.Length >0)
		        {
			        for (int i = 0; i < uid.Length; i++)
			        {
				        var info = HeroManager.GetInfoByUid(uid[i]);
				        // The rank is raised here, before GetHeroList runs, because GetHeroList
				        // picks the reward entry by comparing this new rank with the definition's
				        // rank.
				        info.rank++;
				        infoList.Add(info);
			        }
		        }
		        // The ItemGetPanel is opened only when at least one returned uid was turned into a
		        // HeroInfo.
		        if (infoList.Count > 0)
		        {
			        var _heroGetList = new List<ItemGetInfo>();
			        for (int i = 0; i < infoList.Count; i++)
			        {
				        GetHeroList(_heroGetList, infoList[i]);
			        } 
			        var _param = new object[]
			        {
				        string.Empty,
				        _heroGetList
			        };
			        UIManager.ShowModule("ItemGetPanel", _param);
		        }		        
		        #endregion

		        if (uid != null && uid.Length > 0)
		        {
			        HotHaveHeroStarQuestProcess.HeroActive(uid);
			        HotHeroCampQuestProcess.HeroActive(uid);
			        HotHeroOnlyRankUpQuestProcess.HeroActive(uid);
			        HotHeroStarQuestProcess.HeroActive(uid);


			        DisptachRankResult(uid);
		        }
	        };
	        // callBack is passed as both the success and the failure handler, so the same code
	        // runs for either result. A null costs argument is still wrapped in an SpList.
	        SocketConnection.SendDiscRetry("c4184",new SpTable("CostUidsList",new SpList<SpObject>(costs)),callBack,callBack);
        }

        /// <summary>
        /// Turns one ranked-up hero into a display entry and merges it into the list. If the rank
        /// equals the definition's rank, the entry is the hero itself (type HERO); otherwise it is
        /// the activation definition for that rank (type HERO_RANKUP). Entries with the same id and
        /// type only raise count. For example, two heroes that both reach a rank whose activation
        /// id is 900 give one entry: id 900, count 2. If no activation definition exists, itemId
        /// stays 0 and nothing is added.
        /// </summary>
        private static void GetHeroList(List<ItemGetInfo> _heroGetList,HeroInfo info)
        {
	        uint itemId = 0;
	        byte type = 0;
	        if (info.rank == info.definition.rank)
	        {
		        itemId = info.unitId;
		        type = (byte)OutputType.HERO;
	        }
	        else
	        {
		        var actdef = UnitDefined.GetInstance().GetActivationDefByRank(info.unitId,info.rank);
		        if (actdef != null)
		        {
			        itemId = actdef.id;
			        type = (byte)OutputType.HERO_RANKUP;
		        }
	        }
	        if (itemId != 0)
	        {
		        ItemGetInfo oldGetInfo = null;
		        for (int i = 0; i < _heroGetList.Count; i++)
		        {
			        if (_heroGetList[i].id == itemId && _heroGetList[i].type == type)
			        {
				        _heroGetList[i].count++;
				        oldGetInfo = _heroGetList[i];
				        break;
			        }
		        }

		        if (oldGetInfo == null)
		        {
			        oldGetInfo = new ItemGetInfo();
			        oldGetInfo.id = itemId;
			        oldGetInfo.count = 1;
			        oldGetInfo.type = type;
			        _heroGetList.Add(oldGetInfo);
		        }
	        }
        }
        /// <summary>
        /// Raises act with the given uids only when a listener is subscribed.
        /// </summary>
        public static void DisptachRankResult (uint[] ids) {
			if (act != null) {
				act (ids);
			}
		}

		/// <summary>
		/// Adds a cost record to the hero's "RankReturn" data, creating the container when it is
		/// missing. Records with the same rank and camp are merged by adding num. For example, an
		/// existing {rank 3, camp 2, num 1} plus {3, 2, 2} gives num 3. A new pair stores the
		/// passed object itself, so later merges change that same object.
		/// </summary>
		public static void AddReturnInfo(HeroInfo hInfo,CostHeroInfo rankReturnInfo)
		{
			if (hInfo.emptyHotObject == null)
			{
				hInfo.emptyHotObject = new Dictionary<string, object>();
			}
			var listV  = GetReturnInfo(hInfo);
			if (listV == null)
			{
				listV = new HeroRankUpCostInfo();
				SetReturnInfo(hInfo,listV);
			}

			var newCostInfo = listV.costHeroInfos.Find(p =>
			{
				return p.rank == rankReturnInfo.rank && p.camp == rankReturnInfo.camp;
			});
			if (newCostInfo != null)
			{
				newCostInfo.num += rankReturnInfo.num;
			}
			else
			{
				listV.costHeroInfos.Add(rankReturnInfo);
			}
		}
		/// <summary>
		/// A null value removes the key only when the key exists. When it does not, the else branch
		/// stores null under "RankReturn", and GetReturnInfo still returns null.
		/// </summary>
		public static void SetReturnInfo(HeroInfo info,HeroRankUpCostInfo rankReturnInfo)
		{
			if (info.emptyHotObject == null)
			{
				info.emptyHotObject = new Dictionary<string, object>();
			}
			if (rankReturnInfo == null && info.emptyHotObject.ContainsKey("RankReturn"))
			{
				info.emptyHotObject.Remove("RankReturn");
			}
			else
			{
				info.emptyHotObject["RankReturn"] = rankReturnInfo;
			}
		}
		/// <summary>
		/// Returns null when there is no dictionary or no key, and also when the stored value is
		/// not a HeroRankUpCostInfo, because of the as cast.
		/// </summary>
		public static HeroRankUpCostInfo GetReturnInfo(HeroInfo info)
		{
			if (info.emptyHotObject == null)
			{
				return null;
			}
			if (info.emptyHotObject.ContainsKey("RankReturn"))
			{
				return info.emptyHotObject["RankReturn"] as HeroRankUpCostInfo;
			}
			else
			{
				return null;
			}
		}


        /// <summary>
        /// 英雄一键升级
        /// </summary>
        /// <param name="heroUid"></param>
        public static void ReqOneClickLevelUp(uint heroUid, List<int> type, List<int> levelup)
        {
	        // No request is sent when either list is null or when the paired length is zero.
	        if (type == null || levelup == null)
	        {
		        return;
	        }
	        // Steps pair type[i] with levelup[i] by index, and extra items in the longer list are
	        // dropped. For example, 3 types and 2 levelups give 2 steps.
	        int minLimit = Math.Min(type.Count, levelup.Count);
	        if (minLimit <= 0)
	        {
		        return;
	        }

	        var taskList = new List<SpObject>();
	        // This is a byte, so more than 255 breakthrough steps would wrap around.
	        byte advanceTimes = 0;
	        for (int i = 0; i < minLimit; i++)
	        {
		        var task = new SpObject();
		        taskList.Add(task);
		        task.Insert("Type",type[i]);
		        // Type 1 carries its LevelUp amount and type 2 is only counted for the local
		        // update. Any other type is sent with Type alone.
		        if (type[i] == 1)//升级
		        {
			        task.Insert("LevelUp", levelup[i]);
		        }
		        else if (type[i] == 2)//突破
		        {
			        advanceTimes++;
		        }
	        }
	        
	        Action<SpRpcResult> callBack = delegate(SpRpcResult result)
	        {
		        HeroInfo info = HeroManager.GetInfoByUid(heroUid);
		        if (info != null)
		        {
			        // Only the counted breakthroughs are applied locally. Level changes are not
			        // written to the HeroInfo here.
			        info.advanced += advanceTimes;
		        }
		        DispatchOneClickLevelUp(heroUid);
	        };
	        // An alert is shown only when the error has detail text; the subtitle is looked up
	        // from the protocol name and the error.
	        Action<SpRpcResult> callErr = delegate(SpRpcResult result)
	        {
				string title = ErrorDefined.GetInstance().GetSubTitle(result.Protocol.Name, result.Error);
				string message = ErrorDefined.GetInstance().GetDetails(result.Error);
                if (!string.IsNullOrEmpty(message))
                {
                    AlertInfo alert = new AlertInfo();
                    alert.title = LangDefined.GetText("提示");
                    alert.subTitle = title;
                    alert.message = message;
                    UIManager.ShowAlert("DefaultAlertPanel", alert);
                }
	        };
	        SocketConnection.SendAsync("c4234", new SpTable("Uid", heroUid, "StepList", new SpList<SpObject>(taskList)), callBack, callErr);
        }

        /// <summary>
        /// Raises OnOneClickLevelUp only when a listener is subscribed.
        /// </summary>
        private static void DispatchOneClickLevelUp(uint heroUid)
        {
	        if (OnOneClickLevelUp != null)
	        {
		        OnOneClickLevelUp(heroUid);
	        }
        }

        /// <summary>
        /// 请求英雄点赞
        /// </summary>
        public static void ReqLikeHero(uint unitId)
        {
	        // On a successful reply the like is recorded through LikeHeroResult, the same path
	        // that can be called directly.
	        Action<SpRpcResult> callBack = delegate(SpRpcResult result)
	        {
		        LikeHeroResult(unitId);
	        };
	        PropertyManager.OpenGet();
	        SocketConnection.SendAsync("c4311", new SpTable("UnitId",unitId),callBack);
        }

        /// <summary>
        /// Records unitId in HotHeroCommentManager.LikeUnitId and then notifies OnHeroLikeBack. It
        /// can be called without sending a request.
        /// </summary>
        public static void LikeHeroResult(uint unitId)
        {
	        HotHeroCommentManager.LikeUnitId.Add(unitId);
	        
	        DispatchHeroLikeBack(unitId);
        }
        private static void DispatchHeroLikeBack(uint unitId)
        {
	        if (OnHeroLikeBack != null)
	        {
		        OnHeroLikeBack(unitId);
	        }
        }
        
        /// <summary>
        /// Builds a new list on each call, holding the heroes from HeroManager.GetList that pass
        /// CheckInFetter with false.
        /// </summary>
        public static List<HeroInfo> GetCanFightHeroList() 
        {
			var heroes = HeroManager.GetList ();
			var newList = new List<HeroInfo>();
			foreach (var item in heroes) {
				if (HotHeroManager.CheckInFetter(item, false)) 
				{
					newList.Add (item);
				}
			}
			return newList;
		}

        /// <summary>
        /// Returns null both for an unknown uid and for a hero that fails CheckInFetter.
        /// </summary>
        public static HeroInfo GetCanFightHeroByUid(uint uid)
        {
	        var info = HeroManager.GetInfoByUid(uid);
	        if (info != null)
	        {
		        if (HotHeroManager.CheckInFetter(info, false))
		        {
			        return info;
		        }
	        }

	        return null;
        }

        /// <summary>
        /// Raises OnSwitchHeroEnergizeGroup with the index and uid only when a listener is
        /// subscribed.
        /// </summary>
        public static void DispatchSwitchHeroEnergizeGroup(int index,uint heroUId)
        {
	        if (OnSwitchHeroEnergizeGroup != null)
	        {
		        OnSwitchHeroEnergizeGroup(index,heroUId);
	        }
        }
        /// <summary>
        /// On the reply every group's IsSet is cleared, the chosen group is marked, and its skills
        /// are copied into info.energizeSkills. Then the switch listeners and HeroManager's
        /// "DispatchHeroEnergizeSkillChange" are called; that string must match the HeroManager
        /// method name.
        /// </summary>
        public static void ReqSwitchHeroEnergize(int index, uint heroUid) {
			Action<SpRpcResult> callBack = delegate (SpRpcResult result) {
				var info = HeroManager.GetInfoByUid(heroUid);

				var groups = HotHeroInfo.GetAllGroup(info);
				if (groups != null) {
					foreach (var group in groups) {
						group.IsSet = false;
					}
				}

				if (info != null) {
					var energizeGroup = HotHeroInfo.GetHeroEnergizeGroup(info, index);

					// This runs after all flags are cleared, so exactly the chosen group ends up
					// marked.
					energizeGroup.IsSet = true;

					info.energizeSkills.Clear();
					info.energizeSkills.AddRange(energizeGroup.energizeSkills);
				}
				DispatchSwitchHeroEnergizeGroup(index, heroUid);
				ClassPrivateTool.CallStaticMethod(typeof(HeroManager), "DispatchHeroEnergizeSkillChange");
			};

			SocketConnection.SendAsync("c4387",
				new SpTable("Uid", heroUid, "Index", index), callBack);
		}

		/// <summary>
		/// The reply's "EnergizeSkill" list replaces the skills of the group at index. The hero's
		/// live energizeSkills list is rebuilt only when that group is the active one, so editing
		/// an inactive group leaves the current skills as they are.
		/// </summary>
		public static void ReqChangeEnergizeSkill(uint uid,byte rank, uint skillId, int index) {
			Action<SpRpcResult> callBack = delegate (SpRpcResult result) {
				var energizeSkills = SpUtil.ToUintList(result.Data["EnergizeSkill"]);

				var info = HeroManager.GetInfoByUid(uid);
				if (info != null) {
					// The group keeps the list object parsed from the reply, while the live list
					// below gets a copy of its items.
					HotHeroInfo.GetHeroEnergizeGroup(info, index).energizeSkills = energizeSkills;

					if (HotHeroInfo.GetHeroEnergizeGroupIndex(info) == index)
					{
						info.energizeSkills.Clear();
						info.energizeSkills.AddRange(energizeSkills);
					}
				}
				ClassPrivateTool.CallStaticMethod(typeof(HeroManager), "DispatchHeroEnergizeSkillChange");
			};
			SocketConnection.SendAsync("c4102",
			new SpTable("Uid", uid, "Rank", rank, "SkillId", skillId, "Index", index), callBack);
		}




        /// <summary>
        /// Wears equipment on a hero. A null equipList is built from artifactInfo alone, and no
        /// request is sent when the list ends up empty. Inscription data is read from artifactInfo
        /// before sending; when present, its uid goes out as "Enhance".
        /// </summary>
        public static void HotfixReqEquipWear(HeroInfo heroInfo,EquipInfo artifactInfo,List<uint> equipList)
        {
	        if (heroInfo != null)
	        {
		        if (equipList == null)
		        {
			        equipList = new List<uint>();
			        if (artifactInfo != null)
			        {
				        equipList.Add(artifactInfo.equipId);
			        }
		        }
		        if (equipList.Count <= 0)
		        {
			        return;
		        }
		        var inscriptionInfo = null as EquipInscriptionInfo;
		        if (artifactInfo != null)
		        {
			        inscriptionInfo = HotEquipInfoUtil.GetEquipInscriptionInfo(artifactInfo);
		        }

		        // The callback takes an attribute table before and after applying the returned
		        // equips. It then passes both tables, together with the list of equip ids, to
		        // HeroManager's dispatch methods by name.
		        Action<SpRpcResult> callBack = delegate(SpRpcResult result)
		        {
			        var data = result.Data.ToArray();
			        if (data != null)
			        {
				        var oldFightCom = heroInfo.fightPower;
				        // The pooled UnitParam is returned as soon as the table is built, and the
				        // same is done for the second snapshot below.
				        var p = PoolCache.GetObject<UnitParam>();
				        CreateUnitParam.CreateMyUnitParamAllAttr(p,heroInfo);
				        var oldTable = UnitAttributeUtil.CreateFixedAttribute(p);
				        PoolCache.PutObject(p);
				        var equipIds = new List<uint>();
				        for (int i = 0; i < data.Length; i++)
				        {
					        if (data[i]["EquipId"] != null)
					        {
						        uint equipId = data[i]["EquipId"].AsUint();
						        uint attrId = 0;
						        if (data[i]["AttrId"] != null)
						        {
							        attrId = data[i]["AttrId"].AsUint();
						        }
						        equipIds.Add(equipId);
						        // Only the returned entry matching the artifact gets the
						        // inscription. The others pass null, which clears the inscription
						        // on an equip that already fills that part.
						        if (artifactInfo != null && artifactInfo.equipId == equipId)
						        {
							        HotfixHeroAddEquip(heroInfo, equipId,attrId ,inscriptionInfo);
						        }
						        else
						        {
							        HotfixHeroAddEquip(heroInfo, equipId, attrId, null);
						        }
					        }
				        }
				      
				        var unitParam = PoolCache.GetObject<UnitParam>();
				        CreateUnitParam.CreateMyUnitParamAllAttr(unitParam,heroInfo);
				        var newTable = UnitAttributeUtil.CreateFixedAttribute(unitParam);
				        PoolCache.PutObject(unitParam);
				        ClassPrivateTool.CallStaticMethod(typeof(HeroManager), "DispatchHeroEquipChange", new object[]{equipIds,heroInfo});
				        ClassPrivateTool.CallStaticMethod(typeof(HeroManager), "DispatchShowHeroAttrUp", new object[]{heroInfo,oldTable,newTable});
			        }
		        };
		        if (inscriptionInfo != null)
		        {
			        SocketConnection.SendAsyncDiscRetry("c3033", new SpTable("Uid", heroInfo.uid, "EquipId", new SpList<uint>(equipList),"Enhance",inscriptionInfo.uid), callBack);
		        }
		        else
		        {
			        SocketConnection.SendAsyncDiscRetry("c3033", new SpTable("Uid", heroInfo.uid, "EquipId", new SpList<uint>(equipList)), callBack);
		        }
	        }
        }

        /// <summary>
        /// Puts an equip into the hero's equipTotalList, with one entry per definition part. If the
        /// part is empty, a plain EquipInfo is added when attrId is 0; otherwise a MagicInfo is
        /// added and the "装备激活" get panel is shown. If the part is filled, that entry is
        /// overwritten in place.
        /// </summary>
        private static void HotfixHeroAddEquip(HeroInfo hInfo, uint equipId, uint attrId,EquipInscriptionInfo inscriptionInfo)
        {
	        if (hInfo != null)
	        {
		        // A true value means the hero had no magicInfo before this call. The MagicLib
		        // block below uses it to sync only when a magic equip first appears.
		        var oldMagicInfo = false;
		        if (hInfo.magicInfo == null)
		        {
			        oldMagicInfo = true;
		        }
		        var eDef = EquipDefined.GetInstance().GetEquipDefinition(equipId);
		        if (eDef != null)
		        {
			        // The existing equip is found by matching its definition part with the new
			        // equip's part.
			        EquipInfo eInfo = hInfo.equipTotalList.Find((p) => { return p.definition.part == eDef.part; });
			        if (eInfo == null)
			        {
				        if (attrId == 0)
				        {
					        eInfo = new EquipInfo();
					        eInfo.equipId = equipId;
					        hInfo.equipTotalList.Add(eInfo);
					        if (inscriptionInfo != null)
					        {
						        HotEquipInfoUtil.SetEquipInscriptionInfo(eInfo,inscriptionInfo);
					        }
				        }
				        else
				        {
					        var mInfo = new MagicInfo();
					        mInfo.equipId = equipId;
					        mInfo.magicAttrId = attrId;
					        hInfo.equipTotalList.Add(mInfo);
					        var _param = LangDefined.GetText("装备激活");
					        var _heroGetList = new List<ItemGetInfo>();
					        var item = new ItemGetInfo();
					        item.count = 1;
					        item.type=(byte)OutputType.EQUIP;
					        item.id = equipId;
					        _heroGetList.Add(item);
					        var _param1 = new object[]
					        {
						        _param,
						        _heroGetList,
						        (byte)1
					        };
					        UIManager.ShowModule("ItemGetPanel", _param1);
				        }
			        }
			        else
			        {
				        if (eInfo is MagicInfo)
				        {
					        (eInfo as MagicInfo).magicAttrId = attrId;
				        }
				        eInfo.equipId = equipId;
				        if (inscriptionInfo != null)
				        {
					        HotEquipInfoUtil.SetEquipInscriptionInfo(eInfo,inscriptionInfo);
				        }
				        else
				        {
					        HotEquipInfoUtil.ClearEquipInscriptionInfo(eInfo);
				        }
			        }
			        // Any exception in the gem and MagicLib sync is caught and ignored; for
			        // example, a "Gem" value that is not a List<EquipGemstonePartInfo> makes Find
			        // throw. The equip change made above stays in place.
			        try
			        {
				        // Only parts 4 and below get the gem list for their part copied from the
				        // hero's "Gem" entry into the equip's own "Gem" key.
				        if (eInfo != null && eInfo.definition != null && eInfo.definition.part   <= 4)
				        {
					        if (hInfo.emptyHotObject != null)
					        {
						        object listParamObject = null;
						        if (hInfo.emptyHotObject.TryGetValue("Gem",out listParamObject))
						        {
							        var gemPart = (listParamObject as List<EquipGemstonePartInfo>).Find((p) => { return p.part == eInfo.definition.part; });
							        if (gemPart != null)
							        {
								        if (eInfo.emptyHotObject==null)
								        {
									        eInfo.emptyHotObject = new Dictionary<string, object>();
								        }
								        eInfo.emptyHotObject["Gem"]=gemPart.list;
							        }
						        }
					        }
				        }

				        if (oldMagicInfo)
				        {
					        var m = hInfo.magicInfo;
					        if (m != null)
					        {
						        if (hInfo.emptyHotObject == null)
						        {
							        hInfo.emptyHotObject = new Dictionary<string, object>();
						        }
						        List<HeroMagicLibInfo> listValue = null;
						        object tempMagic = null;
						        if (hInfo.emptyHotObject.TryGetValue("MagicLib",out tempMagic))
						        {
							        listValue = tempMagic as List<HeroMagicLibInfo>;
						        }

						        if (listValue == null)
						        {
							        listValue = new List<HeroMagicLibInfo>();
							        hInfo.emptyHotObject["MagicLib"] = listValue;
						        }

						        // An empty MagicLib gets an entry with index 1. Otherwise only an
						        // existing entry with index 1 is updated, and nothing changes when
						        // no such entry exists.
						        if (listValue.Count <= 0)
						        {
							        var tempInfo = new HeroMagicLibInfo();
							        tempInfo.index = 1;
							        tempInfo.id = m.equipId;
							        tempInfo.magicAttrId = m.magicAttrId;
							        listValue.Add(tempInfo);
						        }
						        else
						        {
							        var tempInfo = listValue.Find((p) => { return p.index == 1; });
							        if (tempInfo != null)
							        {
								        tempInfo.id = m.equipId;
								        tempInfo.magicAttrId = m.magicAttrId;
							        }
						        }
					        }
				        }
			        }
			        catch
			        {
				        
			        }
		        }
	        }
        }
        
        //阵营加成预览
        public static Dictionary<byte, List<HeroRankInfo>> campDict4 = new Dictionary<byte, List<HeroRankInfo>>();
        public static Dictionary<byte, List<HeroRankInfo>> campDict3 = new Dictionary<byte, List<HeroRankInfo>>();
    }

    /// <summary>
    /// The value stored under a hero's "RankReturn" key. The list starts empty, so AddReturnInfo
    /// can add to it at once.
    /// </summary>
    public class HeroRankUpCostInfo
    {
	    public List<CostHeroInfo> costHeroInfos = new List<CostHeroInfo>();
    }

    /// <summary>
    /// One cost record. AddReturnInfo merges records that share rank and camp by adding their num.
    /// </summary>
    public class CostHeroInfo
    {
	    public uint num;
	    public uint camp;
	    public uint rank;
    }
}
