/*
 * Fills in an opponent card on the matching screen. Init runs the wrapped setup, then adds title
 * and honor badges from the ids stored in passHotData by HotArenaPlayerInfo.ParseExtend. It then
 * shows either the remaining free fights or the normal cost. OnUserInfoResult unsubscribes itself
 * and, when the reply matches the card's opponent, opens a profile panel chosen by arena type.
 */
using Qingame;
using System;
using UnityEngine;
using wxb;
using Dalnoro.App.Arena;
using Dalnoro.Defined;
using Dalnoro.Module;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Enums;
using Qingame.Utils;
using Dalnoro.App.Property;
using Dalnoro.App.Activity;
using Dalnoro.App.Util;

namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease]
	[ReplaceType(typeof(ArenaMatchingItem))]
	class HotArenaMatchingItem
	{
		static wxb.Hotfix __Hotfix_Init;

		[ReplaceFunction]
		static new void OnUserInfoResult(ArenaMatchingItem item, UserInfo obj)
		{
			UserManager.OnUserInfoResult -= ClassPrivateTool.GetDelegate(typeof(Action<UserInfo>), "OnUserInfoResult", typeof(ArenaMatchingItem), item) as Action<UserInfo>;

			// _info and _arenaType are private fields read by reflection. _arenaType goes through
			// Convert.ToByte, so any numeric field type converts.
			ArenaPlayerInfo info = item.GetPrivateField("_info") as ArenaPlayerInfo;
			byte type = Convert.ToByte(item.GetPrivateField("_arenaType"));
			if (info.userId == obj.userId)
			{
				if (type == ArenaMainType.Arena)
				{
					UIManager.ShowModule("UserOtherInfoPanel", new object[] { obj, true, 14 });
				}
				else if (type == ArenaMainType.Champion)
				{
					UIManager.ShowModule("ChampionArenaUserInfoPanel", obj);
				}
			}
		}

		[ReplaceFunction]
		public static new void Init(ArenaMatchingItem item, ArenaPlayerInfo info, byte type)
		{
			__Hotfix_Init.Invoke(item, info, type);
			//titleId
			string titleId;
			// These keys are written as strings by HotArenaPlayerInfo.ParseExtend and turned back
			// into ids here.
			info.passHotData.TryGetValue("TitleId", out titleId);
			UIUtil.AddTitle(item.transform.Find("TitleShowExtend"), titleId.ToUInt32(), false, 2, 1);
			string honorId;
			info.passHotData.TryGetValue("HonorId", out honorId);
			item.transform.Find("HonorShowExtend").AddHonor(honorId.ToUInt32(), false, 2, 1);

			var normalCost = item.transform.Find("Cost");
			var spendText = item.transform.Find("AttackButton/Label");
			var freeGroup = item.transform.Find("FreeLabel");
			var freeNumLabel = item.transform.Find("FreeLabel/Num").GetComponent<UILabel>();
			// Only the Arena type has free fights; every other type hides the free group and shows
			// the cost.
			if (type == ArenaMainType.Arena)
			{
				freeGroup.gameObject.SetActive(true);
				// Free fights remain while arenaFreeTimes exceeds fightTimes. With 5 free and 3
				// used, the label reads 2, the cost is hidden and the button label is shown; with
				// 5 used, it reads 0 and the cost returns. A null myPlayerInfo counts as no free
				// fights.
				if (ArenaManager.arenaHandler.myPlayerInfo != null && ProjectDefined.GetInstance().arenaFreeTimes > ArenaManager.arenaHandler.myPlayerInfo.fightTimes)
				{
					freeNumLabel.text = (ProjectDefined.GetInstance().arenaFreeTimes - ArenaManager.arenaHandler.myPlayerInfo.fightTimes).ToString();
					normalCost.gameObject.SetActive(false);
					spendText.gameObject.SetActive(true);
				}
				else
				{
					freeNumLabel.text = "0";
					normalCost.gameObject.SetActive(true);
					spendText.gameObject.SetActive(false);
				}
			}
			else
			{
				freeGroup.gameObject.SetActive(false);
				freeNumLabel.text = "0";
				normalCost.gameObject.SetActive(true);
				spendText.gameObject.SetActive(false);
			}
		}
	}
}
