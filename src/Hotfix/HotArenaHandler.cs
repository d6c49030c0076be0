/*
 * Patches the arena handler. Opponent-list parsing stores the server's refresh time in
 * lastRefreshTime. GetRefreshCD turns that time into a remaining cooldown, which
 * HotArenaMatchingPanel polls to gray the rematch button. Opponent-list requests are sent with the
 * cooldown error code marked as ignored, and each reply goes by reflection to the handler's
 * private OnOpponentListFromServer or OnOpponentListError. Robot opponents are built from their
 * robot definition. ShowPanel shows a skipped-fight result followed by a single item reward.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using wxb;
using Dalnoro.App.Arena;
using Dalnoro.Enums;
using Dalnoro.Defined;
using Dalnoro.App.UI;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Property;
using Qingame.Utils;
using Dalnoro.App.Net;
using Qingame.Sproto;
using Dalnoro.App.Duplicate;
using Dalnoro.App.User;
using Dalnoro.Module;
using Dalnoro.App.Util;
using Qingame;

namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease]
	[ReplaceType(typeof(ArenaHandler))]
	public class HotArenaHandler
	{
		/// <summary>
		/// Shared with GetRefreshCD. Until a reply carries RefreshTime it holds default(DateTime),
		/// so the cooldown comes out hugely negative and rematching is allowed.
		/// </summary>
		public static DateTime lastRefreshTime;
		static wxb.Hotfix __Hotfix_ParseOpponentList;

		[ReplaceFunction]
		public static List<ArenaPlayerInfo> ParseOpponentList(ArenaHandler source, SpRpcResult result)
		{
			// The wrapped method builds the list first; this override only adds reading of the
			// optional RefreshTime field.
			List<ArenaPlayerInfo> infoList = __Hotfix_ParseOpponentList.Invoke(source, result) as List<ArenaPlayerInfo>;

			if (result.Data["RefreshTime"] != null)
			{
				lastRefreshTime = TimeUtil.ToServerLocalDateTime(result.Data["RefreshTime"].AsLong());
			}

			return infoList;
		}

		public static TimeSpan GetRefreshCD()
		{ 
			// Positive while the cooldown is running, zero or negative once it has passed.
			// Example: a refresh at 10:00:00 with arenaRefreshCD 30 and server time 10:00:10 gives
			// 20 seconds left.
			return lastRefreshTime.AddSeconds(HotProjectDefined.arenaRefreshCD) - TimeManager.GetServerLocalDateTime();
		}

		[ReplaceFunction]
		public static void DirectRequestOpponentListToServer(ArenaHandler source, bool isRematching = false)
		{
			Action<SpRpcResult> OnSuccessAction = delegate (SpRpcResult sp)
			{
				// Both callbacks drop the ignore entry added before the send, so AddIgnoreError
				// and RemoveIgnoreError stay paired whichever way the request ends.
				SocketConnection.RemoveIgnoreError((int)SpErrorCallFlag.CD);
				// The private handlers are called by their names as strings, so renaming
				// OnOpponentListFromServer or OnOpponentListError breaks this route.
				ClassPrivateTool.CallPrivateMethod(source, "OnOpponentListFromServer", sp);
			};
			Action<SpRpcResult> OnErrorAction = delegate (SpRpcResult sp)
			{
				SocketConnection.RemoveIgnoreError((int)SpErrorCallFlag.CD);

				// A cooldown error on a first request only shows a tip. During rematching, or for
				// any other error code, the handler's error path runs instead.
				if (sp.Error == (int)SpErrorCallFlag.CD && !isRematching)
				{
					UIManager.ShowFloatTips(LangDefined.GetText("匹配冷却中"), 1);
				}
				else
				{
					ClassPrivateTool.CallPrivateMethod(source, "OnOpponentListError", sp);
				}
			};
			// Type is 1 for a rematch and 0 for a first request.
			SpTable param = new SpTable(
				"Type", isRematching ? 1 : 0);
			SocketConnection.AddIgnoreError((int)SpErrorCallFlag.CD);
			SocketConnection.SendAsyncDiscRetry("c3105", param, OnSuccessAction, OnErrorAction);
		}

		[ReplaceFunction]
		public static ArenaPlayerInfo ParseRobotToOpponent(ArenaHandler source, ArenaPlayerInfo info, uint robotId)
		{
			// A passed-in info is filled in place; null gets a fresh instance.
			if (info == null)
			{
				info = new ArenaPlayerInfo();
			}

			// The id is set even when no robot definition exists; in that case the rest of info is
			// left as it was.
			info.userId = robotId;
			ArenaRobotDefinition robotDef = null;
			robotDef = ArenaRobotDefined.GetInstance().GetInfo(robotId);
			if (robotDef != null)
			{
				info.name = robotDef.name;
				info.level = robotDef.level;
				info.headImgId = robotDef.headImgId;
				info.headBorder = robotDef.GetHeadBorder();
				info.defenceInfo = new ArenaDefenceInfo();
				info.defenceInfo.heros = HotfixParseRebotDefinitionToList(robotDef, true, info.name);
				// Runs only after defenceInfo.heros is filled, so the heroes are already on info
				// when it is passed in.
				info.fightPower = source.GetOpponentFightPower(info);
				if (info.defenceInfo.heros != null && info.defenceInfo.heros.Count > 0)
				{
					// The first hero in slot order becomes the displayed unit.
					info.showHeroUnitId = info.defenceInfo.heros[0].unitId;
				}
			}

			return info;
		}

		private static List<HeroInfo> HotfixParseRebotDefinitionToList(ArenaRobotDefinition def, bool containRole, string name = null)
		{
			List<HeroInfo> heroList = new List<HeroInfo>();

			// heroAdvanced, heroLevel and heroRank are read at the same index, so each must be at
			// least as long as unitList.
			for (int i = 0; i < def.unitList.Length; i++)
			{
				uint unitId = def.unitList[i];
				// Slots with unit id 0 are skipped, but cellIndex keeps the slot position. For
				// example, unitList {0, 101, 0, 205} yields two heroes at cellIndex 1 and 3.
				if (unitId != 0)
				{
					HeroInfo info = new HeroInfo();
					info.unitId = unitId;
					info.advanced = def.heroAdvanced[i];
					info.level = def.heroLevel[i];
					info.rank = def.heroRank[i];
					info.cellIndex = i;
					heroList.Add(info);
				}
			}

			return heroList;
		}

		[ReplaceFunction]
		private static void ShowPanel(List<DuplicateDropBoxInfo> infoList, BattleResultInfo resultInfo)
		{
			// Expects infoList to hold at least one entry; only the first drop is shown in
			// ItemGetPanel.
			resultInfo.isSkipFight = true;
			UIManager.ShowModule("AdventureResultPanel", resultInfo);
			object[] obj = new object[2] { string.Empty, new List<ItemGetInfo>
			{
				ItemGetInfo.CreateFromAwardInfoDefinition(new AwardInfoDefinition
				{
					id = infoList[0].id,
					count=infoList[0].count,
					type=infoList[0].propertyType
				}, 
				65, TipsTriggerType.IgnoreId)
			} };
			UIManager.ShowModule("ItemGetPanel", obj);
		}
	}
}
