/*
 * Keeps a client-side cache of homeworld garden state per role id, filled from server replies and
 * changed locally once each action's reply arrives. Request methods send a command through
 * SocketConnection. Their reply callbacks parse Sproto fields into HomeworldFarmInfo objects,
 * update the cache, then raise one of the static Action events so listeners can refresh. The local
 * player's entry is loaded by ReqInitInfo. Visiting another garden through ReqOtherInfo or ReqOut
 * drops every other cached entry except the player's own. Daily like and feed lists live on the
 * player's own entry, and CheckTime resets them when they are queried.
 */
using Qingame.Sproto;
using System;
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Friends;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;

namespace Dalnoro.Hotfix
{
	public static class HomeworldFarmManager
	{
		/// <summary>
		/// Keyed by role id. After a visit reply it holds the local player's entry plus the visited
		/// garden, because ClearOldData runs first in that callback.
		/// </summary>
		public static Dictionary<uint, HomeworldFarmInfo> infoDic = new Dictionary<uint, HomeworldFarmInfo>();

		/// <summary>
		/// Listeners subscribe to these events. Each Dispatch helper below invokes its event only
		/// when it has at least one subscriber.
		/// </summary>
		public static Action OnFarmInitSelfInfoBack;
		public static Action<uint> OnReqOtherInfoSuccess;
		public static Action<uint> OnReqOtherInfoErro;

		public static Action<uint> OnReqGoodBack;
		public static Action<uint, uint> OnReqFeedBack;
		public static Action OnGetSeedBack;
		public static Action<uint, uint> OnSetSeedBack;
		public static Action<uint, uint> OnReqFearyShowBack;
		public static Action<uint, uint> OnReqBuyBack;

		public static HomeworldFarmInfo GetInfo(uint roleId)
		{
			if(infoDic.ContainsKey(roleId))
				return infoDic[roleId];
			return null;
		}

		/// <summary>
		/// Resets the daily lists when the stored refresh stamp falls before the start of today in
		/// server-local time. For example, a stamp from yesterday evening is earlier than today's
		/// start, so the stamp moves to now and both lists are emptied. A stamp from earlier today
		/// leaves the lists alone.
		/// </summary>
		public static void CheckTime(HomeworldFarmInfo selfInfo)
		{
			if(TimeUtil.ToServerLocalDateTime(selfInfo.lastRefreshTime) < TimeManager.serverLocalTodayStart)
			{
				selfInfo.lastRefreshTime = TimeManager.serverLocalTimestamp;
				selfInfo.clickGood.Clear();
				selfInfo.FeedLog.Clear();
			}
		}
		/// <summary>
		/// roleId is the other garden's owner, but the lookup is made in the local player's own
		/// entry, whose clickGood list records whom they liked today. The result is false when the
		/// player's own info is not loaded yet.
		/// </summary>
		public static bool HasClickGood(uint roleId)
		{
			HomeworldFarmInfo selfInfo = GetInfo(UserManager.roleId);
			if(selfInfo != null)
			{
				CheckTime(selfInfo);
				if(selfInfo.clickGood.Contains(roleId))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Counts today's likes by the local player after the daily reset check, or returns 0
		/// before the player's own info is loaded.
		/// </summary>
		public static int hasClickGoodTime()
		{
			HomeworldFarmInfo selfInfo = GetInfo(UserManager.roleId);
			if(selfInfo != null)
			{
				CheckTime(selfInfo);
				return selfInfo.clickGood.Count;
			}
			return 0;
		}

		/// <summary>
		/// Same pattern as HasClickGood, but against the local player's FeedLog of owners whose
		/// seeds they fed today.
		/// </summary>
		public static bool HasFeed(uint roleId)
		{
			HomeworldFarmInfo selfInfo = GetInfo(UserManager.roleId);
			if(selfInfo != null)
			{
				CheckTime(selfInfo);
				if(selfInfo.FeedLog.Contains(roleId))
				{
					return true;
				}
			}
			return false;
		}

		public static int hasFeedTime()
		{
			HomeworldFarmInfo selfInfo = GetInfo(UserManager.roleId);
			if(selfInfo != null)
			{
				CheckTime(selfInfo);
				return selfInfo.FeedLog.Count;
			}
			return 0;
		}

		static void DispatchInitSelfInfoBack()
		{
			if(OnFarmInitSelfInfoBack != null)
				OnFarmInitSelfInfoBack();
		}

		public static void ReqInitInfo()
		{
			SocketConnection.SendAsync("c4368", null, OnSelfInfoBack);
		}

		public static void Clear()
		{
			infoDic.Clear();
		}

		/// <summary>
		/// Replaces the local player's entry with a fresh object rather than merging into it.
		/// Fields missing from the reply keep defaults: level 1, and lastRefreshTime set to the
		/// current server timestamp so CheckTime does not clear the lists just read. The event is
		/// raised only when the reply carries data.
		/// </summary>
		static void OnSelfInfoBack(SpRpcResult result)
		{
			if(result.Data != null)
			{
				HomeworldFarmInfo info = new HomeworldFarmInfo();
				infoDic[UserManager.roleId] = info;
				info.roleId = UserManager.roleId;
				info.level = 1;
				ReadSeedFormPhoto(result, info);

				if(result.Data["Level"] != null)
					info.level = result.Data["Level"].AsUint();
				if(result.Data["Exp"] != null)
					info.exp = result.Data["Exp"].AsUint();
				info.lastRefreshTime = TimeManager.serverLocalTimestamp;
				if(result.Data["RefreshTime"] != null)
					info.lastRefreshTime = result.Data["RefreshTime"].AsLong();

				if(result.Data["FeedLog"] != null)
				{
					var feedArry = result.Data["FeedLog"].ToUintArray();
					if(feedArry != null && feedArry.Length > 0)
					{
						info.FeedLog.AddRange(feedArry);
					}
				}
				if(result.Data["Likes"] != null)
					info.good = result.Data["Likes"].AsUint();
				if(result.Data["LikeUid"] != null)
				{
					var likeArry = result.Data["LikeUid"].ToUintArray();
					if(likeArry != null && likeArry.Length > 0)
					{
						info.clickGood.AddRange(likeArry);
					}
				}

				FeariesFromProto(result, info);
				DispatchInitSelfInfoBack();
			}
		}

		/// <summary>
		/// Appends one display entry per list element. Missing Id, Uid or FaeriesId fields leave
		/// that field at its default.
		/// </summary>
		private static void FeariesFromProto(SpRpcResult result, HomeworldFarmInfo info)
		{
			if(result.Data["FaeriesList"] != null)
			{
				var spRpcs = result.Data["FaeriesList"].ToSpObjectArray();
				if(spRpcs != null)
				{
					foreach(var item in spRpcs)
					{
						HomeworldFearyShowInfo fearyInfo = new HomeworldFearyShowInfo();
						if(item["Id"] != null)
						{
							fearyInfo.index = item["Id"].AsUint();
						}
						if(item["Uid"] != null)
						{
							fearyInfo.uid = item["Uid"].AsUint();
						}
						if(item["FaeriesId"] != null)
						{
							fearyInfo.id = item["FaeriesId"].AsUint();
						}
						info.showFaeies.Add(fearyInfo);
					}
				}
			}
		}

		/// <summary>
		/// Seeds whose ItemId has no entry in HomeworldFarmDefined are parsed but not stored. Only
		/// entries with a known seed definition reach framsItems.
		/// </summary>
		private static void ReadSeedFormPhoto(SpRpcResult result, HomeworldFarmInfo info)
		{
			if(result.Data["SeedList"] != null)
			{
				var spRpcs = result.Data["SeedList"].ToSpObjectArray();
				if(spRpcs != null)
				{
					foreach(var item in spRpcs)
					{
						HomeworldFarmItemInfo seedInfo = new HomeworldFarmItemInfo();
						if(item["Id"] != null)
						{
							seedInfo.index = item["Id"].AsInt();
						}
						if(item["ItemId"] != null)
						{
							seedInfo.itemId = item["ItemId"].AsUint();
						}
						if(item["StartTime"] != null)
						{
							seedInfo.startTime = item["StartTime"].AsLong();
						}
						if(item["FeedUid"] != null)
						{
							seedInfo.FeedUid = item["FeedUid"].AsUint();
						}

						var seedItem = HomeworldFarmDefined.GetInstance().GetSeedDef(seedInfo.itemId);
						if(seedItem != null)
						{
							info.framsItems.Add(seedInfo);
						}
					}
				}
			}
		}

		static void DispatchReqOtherInfoSuccess(uint roleId)
		{
			if(OnReqOtherInfoSuccess != null)
				OnReqOtherInfoSuccess(roleId);
		}

		/// <summary>
		/// If the local player has no entry yet, their key is stored with a null value, which
		/// GetInfo returns the same as a missing key.
		/// </summary>
		public static void ClearOldData()
		{
			var tempInfo = GetInfo(UserManager.roleId);
			infoDic.Clear();
			infoDic[UserManager.roleId] = tempInfo;
		}
		public static void ReqOtherInfo(uint roleId)
		{
			Action<SpRpcResult> callBack = delegate (SpRpcResult result)
			{
				// Runs before the data check, so even an empty reply drops the previously visited
				// garden.
				ClearOldData();
				if(result.Data != null)
				{
					HomeworldFarmInfo info = new HomeworldFarmInfo();
					info.IsHideHouseFetter = false;
					info.roleId = roleId;
					infoDic[roleId] = info;

					ReadSeedFormPhoto(result, info);

					// The visit reply uses Garden-prefixed keys for level, experience and likes,
					// unlike the self reply. Level again defaults to 1 and house top level to 1.
					info.level = 1;
					if(result.Data["GardenLevel"] != null)
						info.level = result.Data["GardenLevel"].AsUint();
					if(result.Data["GardenExp"] != null)
						info.exp = result.Data["GardenExp"].AsUint();
					if(result.Data["GardenLikes"] != null)
						info.good = result.Data["GardenLikes"].AsUint();

					info.showUserHouseInfo = new HomeworldInfo();
					info.showUserHouseInfo.roleId = roleId;
					info.showUserHouseInfo.histroyLevel = 1;
					if(result.Data["HouseTopLevel"] != null)
						info.showUserHouseInfo.histroyLevel = result.Data["HouseTopLevel"].AsUint();

					if (result.Data["IsHideHouse"] != null)
						info.IsHideHouseFetter = result.Data["IsHideHouse"].AsBoolean();

					FeariesFromProto(result, info);
					// RoomFromProto writes into showUserHouseInfo, so that object must be created
					// above before this call.
					RoomFromProto(result, info);
					ShopFromProto(result, info);

					
					if (result.Data["Fetters"] != null)
					{
						var fetterArry = result.Data["Fetters"].ToUintArray();
						if(fetterArry != null && fetterArry.Length > 0)
						{
							info.fetters.AddRange(fetterArry);
						}
					}

					DispatchReqOtherInfoSuccess(roleId);
				}
			};
			var tar = new SpTable();
			tar.Add("RoleId", roleId);
			SocketConnection.SendAsync("c4367", tar, callBack);
		}

		/// <summary>
		/// Room entries without an Id are skipped. Each kept room is added to the visited house
		/// first, then filled with its hero and furniture.
		/// </summary>
		static void RoomFromProto(SpRpcResult result, HomeworldFarmInfo info)
		{
			if(result.Data["RoomList"] != null)
			{
				var spRpcs = result.Data["RoomList"].ToSpObjectArray();
				if(spRpcs != null)
				{
					foreach(var item in spRpcs)
					{
						if(item["Id"] != null)
						{
							HomeworldRoomInfo roomInfo = new HomeworldRoomInfo();
							roomInfo.idx = item["Id"].AsInt();
							roomInfo.isSelf = false;
							info.showUserHouseInfo._AllRooms.Add(roomInfo);
							RoomHeroFromProto(item, roomInfo);
							RoomFurnitureFrom(item, roomInfo);
						}
					}
				}
			}
		}

		/// <summary>
		/// isOpenPanel is set to false only when a shop list is present. Entries without AwardId
		/// are skipped, and Pos and IsGet keep their defaults when absent.
		/// </summary>
		private static void ShopFromProto(SpRpcResult result, HomeworldFarmInfo info)
		{
			if(result.Data["ShopList"] != null)
			{
				var arr = result.Data["ShopList"].ToSpObjectArray();
				if(arr != null)
				{
					info.isOpenPanel = false;
					foreach(var item in arr)
					{
						if(item["AwardId"] != null)
						{
							HomeworldShopInfo scall = new HomeworldShopInfo();
							scall.awardId = item["AwardId"].AsUint();
							scall.roleId = info.roleId;
							info.shopInfo.Add(scall);
							if (item["Pos"] != null)
								scall.pos = item["Pos"].AsInt();
							if (item["IsGet"] != null)
								scall.hasGet = item["IsGet"].AsBoolean();
						}
					}
				}
			}
		}

		static void RoomFurnitureFrom(SpObject spObject, HomeworldRoomInfo roomInfo)
		{
			if(spObject["FurnitureList"] != null)
			{
				var spRpcs = spObject["FurnitureList"].ToSpObjectArray();
				foreach(var item in spRpcs)
				{
					HomeworldFurnitureInfo furnitureInfo = HomeworldFurnitureInfo.ToFromProto(item);
					roomInfo.Furniture.Add(furnitureInfo);
				}
			}
		}

		/// <summary>
		/// Skin choice: an explicit ClothesShow value is applied first. Otherwise, when Clothes is
		/// present, IsShowClo true applies 0 as the shown clothes and false applies the clothes
		/// definition id. skinId and the clothes info are set from Clothes in both cases.
		/// </summary>
		static void RoomHeroFromProto(SpObject spObject, HomeworldRoomInfo roomInfo)
		{
			if(spObject["UnitId"] != null)
			{
				HeroInfo info = new HeroInfo();
				info.unitId = spObject["UnitId"].AsUint();

				if(spObject["Rank"] != null)
					info.rank = spObject["Rank"].AsByte();
				if(spObject["Level"] != null)
					info.level = spObject["Level"].AsUint();
				if(spObject["Advanced"] != null)
					info.advanced = spObject["Advanced"].AsByte();
				bool haveSkin = false;

				if(spObject["ClothesShow"] != null)
				{
					haveSkin = true;
					HotHeroInfo.SetHeroShowClothes(info, spObject["ClothesShow"].AsUint());
				}
				if(spObject["Clothes"] != null)
				{
					ClothesInfo clothesInfo = new ClothesInfo(spObject["Clothes"].AsUint());
					clothesInfo.level = 1;

					if(!haveSkin)
					{

					bool IsShowClo = false;
					if(spObject["IsShowClo"] != null)
						IsShowClo = spObject["IsShowClo"].AsBoolean();
					if(IsShowClo)
					{
						HotHeroInfo.SetHeroShowClothes(info, 0);
					}
					else
					{

						HotHeroInfo.SetHeroShowClothes(info, clothesInfo.definition.id);
					}
					}

					info.skinId = clothesInfo.definition.id;
					NewSkinManager.SetClothesInfo(info, clothesInfo);
				}
				roomInfo.showHeroInfo = info;
			}
		}

		static void DispatchGoodFarm(uint userId)
		{
			if(OnReqGoodBack != null)
				OnReqGoodBack(userId);
		}
		/// <summary>
		/// The reply adds the liked owner to the local player's daily list and, if that garden is
		/// cached, increments its like count. It then copies the count onto the matching friend
		/// entry. OpenGet is called before sending and ShowItemList after the reply.
		/// </summary>
		public static void ReqGoodFarm(uint userId)
		{

			PropertyManager.OpenGet();
			Action<SpRpcResult> callBack = delegate (SpRpcResult result)
			{
				var info = GetInfo(userId);
				GetInfo(UserManager.roleId).clickGood.Add(userId);
				
				if(info != null)
				{
					info.good++;

					var friend = FriendsManager.myFriendsList.Find(p => p.userId == userId);
					if (friend != null)
					{
						HotMyFriendInfo.SetHouseLike(friend, (int)info.good);
					}	

				}
				DispatchGoodFarm(userId);
				PropertyManager.ShowItemList();
			};

			var senddata = new SpTable();
			senddata.Add("UserId", userId);

			SocketConnection.SendAsync("c4366", senddata, callBack);
		}

		public static void DispatchFeedSeed(uint userId, uint id)
		{
			if(OnReqFeedBack != null)
				OnReqFeedBack(userId, id);
		}

		public static void ReqFeedSeed(uint userId, uint id)
		{
			Action<SpRpcResult> callBack = delegate (SpRpcResult result)
			{

				// Error 3530 was added to the ignore list before sending, and each of the two
				// handlers removes it so the ignore lasts for this one request only.
				SocketConnection.RemoveIgnoreError(3530);
				PropertyManager.ShowItemList();
				var info = GetInfo(userId);
				GetInfo(UserManager.roleId).FeedLog.Add(userId);
				var seed = info != null ? info.framsItems.Find(p => p.index == id) : null;
				if(seed != null)
				{
					seed.FeedUid = UserManager.roleId;
				}
				DispatchFeedSeed(userId, id);
			};
			Action<SpRpcResult> closeHandle = delegate (SpRpcResult result)
			{

				SocketConnection.RemoveIgnoreError(3530);
				// Error 3530 is handled as "already fed by another player". The seed's FeedUid is
				// set to uint.MaxValue instead of a role id, listeners are notified, and a
				// localized floating tip is shown.
				if (result.Error == 3530)
				{
					PropertyManager.ShowItemList();
					var info = GetInfo(userId);
					var seed = info != null ? info.framsItems.Find(p => p.index == id) : null;
					if(seed != null)
					{
						seed.FeedUid = uint.MaxValue;
					}
					DispatchFeedSeed(userId, id);
					UIManager.ShowFloatTips(LangDefined.GetText("该仙灵已经被他人投喂"), 1);
				}

			};


			PropertyManager.OpenGet();
			SocketConnection.AddIgnoreError(3530);
			SocketConnection.SendAsync("c4365", new SpTable()
			{
				{
					"UserId", userId
				},
				{
					"Id", id
				}
			}, callBack, closeHandle);

		}

		/// <summary>
		/// The reply names a user id, and that garden is then loaded through ReqOtherInfo, so the
		/// cache is replaced just as in a direct visit.
		/// </summary>
		public static void ReqOut()
		{
			Action<SpRpcResult> callBack = delegate (SpRpcResult result)
			{
				if(result.Data != null)
				{
					if(result.Data["UserId"] != null)
					{
						ReqOtherInfo(result.Data["UserId"].AsUint());
					}
				}
			};

			SocketConnection.SendAsync("c4364", null, callBack);
		}

		/// <summary>
		/// The id list is accepted but not passed on; listeners receive no arguments.
		/// </summary>
		static void DispatchGetSeed(List<int> id)
		{
			if(OnGetSeedBack != null)
				OnGetSeedBack();
		}
		public static void ReqGetSeed(List<int> id)
		{
			if(id == null || id.Count == 0)
				return;
			Action<SpRpcResult> callBack = delegate (SpRpcResult result)
			{
				// The harvest is applied locally without reading the reply's data.
				GotFaeriesPlant(id);
			};


			SocketConnection.SendAsync("c4363", new SpTable()
			{
				{
					"Id", new SpList<int>(id)
				}
			}, callBack);
		}

		/// <summary>
		/// For each harvested seed found on the player's own entry, the seed definition's garden
		/// experience is added. Level is then recomputed by scanning gardenDefines, where the last
		/// entry in list order whose exp threshold is met wins. With thresholds 0, 100, 300 in that
		/// order and exp 150, the level becomes that of the 100 entry. Indices with no matching
		/// seed are ignored.
		/// </summary>
		public static void GotFaeriesPlant(List<int> id)
		{
			var info = GetInfo(UserManager.roleId);
			foreach(int seedIndex in id)
			{
				var seed = info.framsItems.Find(p => p.index == seedIndex);
				if(seed != null)
				{
					var seedDef = HomeworldFarmDefined.GetInstance().GetSeedDef(seed.itemId);
					if(seedDef != null)
					{
						info.exp += seedDef.gardenExp;
					}

					foreach(var sx in HomeworldFarmDefined.GetInstance().gardenDefines)
					{
						if(info.exp >= sx.exp)
						{
							info.level = sx.level;
						}
					}

					info.framsItems.Remove(seed);
				}
			}

			DispatchGetSeed(id);
		}

		static void DispatchSetSeed(uint id, uint itemId)
		{
			if(OnSetSeedBack != null)
				OnSetSeedBack(id, itemId);
		}
		public static void ReqSetSeed(List<uint> ids, List<uint> itemIds)
		{
			Action<SpRpcResult> callBack = delegate (SpRpcResult result)
			{
				if(result.Data != null)
				{
					if(result.Data["StartTime"] != null)
					{
						long time = result.Data["StartTime"].AsLong();

						SetSeedData(ids, itemIds, time);
					}
				}
			};

			// The request is sent only when both lists exist, have equal length and are non-empty.
			// Otherwise nothing is sent and no event fires.
			if(ids != null && itemIds != null && ids.Count == itemIds.Count && itemIds.Count > 0)
			{
				// Seeds are packed as an array-like SpObject indexed 0..n-1, each slot a table of
				// Id and ItemId.
				SpObject senddata = new SpObject();
				for(int i = 0; i < ids.Count; i++)
				{
					senddata.Insert(i, new SpTable()
					{
						{
							"Id", ids[i]
						},
						{
							"ItemId", itemIds[i]
						}
					});
				}

				SocketConnection.SendAsync("c4362", new SpTable()
				{
					{
						"SeedList", senddata
					}
				}, callBack);
			}
		}

		/// <summary>
		/// Every planted seed gets the same server start time. One OnSetSeedBack event is raised
		/// per seed, after that seed is added.
		/// </summary>
		public static void SetSeedData(List<uint> ids, List<uint> itemIds, long start)
		{
			var info = GetInfo(UserManager.roleId);
			if(ids != null && itemIds != null && ids.Count == itemIds.Count && itemIds.Count > 0)
			{
				for(int i = 0; i < ids.Count; i++)
				{
					HomeworldFarmItemInfo scall = new HomeworldFarmItemInfo();
					scall.index = (int)ids[i];
					scall.itemId = itemIds[i];
					scall.startTime = start;
					info.framsItems.Add(scall);
					DispatchSetSeed(ids[i], itemIds[i]);
				}
			}
		}

		/// <summary>
		/// Convenience overload that wraps one seed into single-element lists.
		/// </summary>
		public static void ReqSetSeed(uint id, uint itemId)
		{
			ReqSetSeed(new List<uint>() { id }, new List<uint>() { itemId });
		}

		static void DispatchSetFearyShow(uint id, uint uid)
		{
			if(OnReqFearyShowBack != null)
				OnReqFearyShowBack(id, uid);
		}
		public static void ReqSetFearyShow(uint index, uint uid)
		{
			var tar = new SpTable()
{
				{
					"Id", index
				},
				{
					"Uid", uid
				}
			};
			Action<SpRpcResult> callBack = delegate (SpRpcResult result)
			{
				var info = GetInfo(UserManager.roleId);
				var faery = info.showFaeies.Find(p => p.index == index);
				// A nonzero uid creates the display slot if needed and sets its faery. A uid of 0
				// removes the slot, and does nothing if it was not shown.
				if(uid != 0)
				{
					if(faery == null)
					{
						faery = new HomeworldFearyShowInfo();
						faery.index = index;
						info.showFaeies.Add(faery);
					}
					faery.uid = uid;
				}
				else
				{
					if(faery != null)
						info.showFaeies.Remove(faery);
				}
				DispatchSetFearyShow(index, uid);
			};

			SocketConnection.Send("c4370", tar, callBack);
		}

		static void DispatchReqBuyBcak(uint pos,uint roleId)
		{
			if(OnReqBuyBack != null)
				OnReqBuyBack(pos, roleId);
		}

		/// <summary>
		/// The roleId here is the shop owner's id, sent as UserId. It is used to find the cached
		/// garden whose shop slot at pos is marked as taken.
		/// </summary>
		public static void ReqBuy(uint pos,uint roleId)
		{
			var tar = new SpTable()
			{
				{
					"Pos", pos
				},
				{
					"UserId", roleId
				}
			};
			Action<SpRpcResult> callBack = delegate (SpRpcResult result)
			{
				var info = GetInfo(roleId);
				// The shop owner's info may no longer be cached; buying after leaving that garden
				// finds no entry.
				var buy = info != null ? info.shopInfo.Find(p=>p.pos== pos) : null;
				if (buy != null)
					buy.hasGet = true;

				DispatchReqBuyBcak(pos, roleId);
			};

			SocketConnection.Send("c4371", tar, callBack);
		}
	}
}
