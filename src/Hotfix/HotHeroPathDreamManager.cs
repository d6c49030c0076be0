/*
 * Replaces two hero path dream manager methods. EnterFight sends the level request and adjusts the
 * fight-viewing state around its reply. ShowFightResult turns the stored battleResultInfo into a
 * result panel, or returns to the main scene when there is none. After adjusting the viewing
 * state, the reply handler always hands the result, level id and skip flag to the private
 * OnEnterFightCallBack through reflection.
 */
using System.Collections.Generic;
using Qingame.Collections;
using Qingame.Sproto;
using Qingame.Utils;
using Dalnoro.App;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Effect;
using Dalnoro.App.Faeries;
using Dalnoro.App.Fight;
using Dalnoro.App.Loader;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.Quest;
using Dalnoro.App.Queue;
using Dalnoro.App.Scene;
using Dalnoro.App.Sound;
using Dalnoro.App.UI;
using Dalnoro.App.Unit;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using wxb;


namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease]
	[ReplaceType(typeof(HeroPathDreamManager))]
	internal class HotHeroPathDreamManager
	{
		[ReplaceFunction]
		public static void EnterFight(uint levelId, bool isFast = false, bool isSkipFight = false)
		{
			if (!isFast)
			{
				FightManager.AddLookFight();
			}
			// Captured before sending, so the callback uses the scene definition that was in
			// effect when the request was made.
			SceneFightDefinition fightDefiniton = FightManager.tempFightParam.sceneDef;
			SocketConnection.SendAsyncDiscRetry("c4113", new SpTable("LevelId", levelId), delegate(SpRpcResult result)
			{
				// A skipped fight removes the fight view; otherwise a non-fast entry starts
				// viewing with the captured definition and way type 33.
				if (isSkipFight)
				{
					FightManager.RemoveLookFight();
				}
				else if (!isFast)
				{
					FightManager.LookFight(new SceneFightInfo
					{
						fightWayType = 33,
						sceneDef = fightDefiniton
					});
				}
				ClassPrivateTool.CallStaticMethod(typeof(HeroPathDreamManager), "OnEnterFightCallBack", result, levelId, isSkipFight);
			});
		}

		[ReplaceFunction]
		public static void ShowFightResult()
		{
			if (HeroPathDreamManager.battleResultInfo != null)
			{
				BattleResultInfo battleResultInfo = HeroPathDreamManager.battleResultInfo;
				if (battleResultInfo.isWin)
				{
					OpenModuleQueueMessage openModuleQueueMessage = new OpenModuleQueueMessage(QueueHandleType.QUEUE_HANDLE_TYPE_PRIVATE_SHOW_EVENT);
					// On a win, a copy carries exDrops first, then the regular drops when there
					// are any, so the panel gets one merged list; the panel is queued on the UI
					// line rather than shown at once.
					BattleResultInfo resultCopy = new BattleResultInfo();
					resultCopy.isWin = battleResultInfo.isWin;
					resultCopy.GoAnotherScene = battleResultInfo.GoAnotherScene;
					resultCopy.sceneType = battleResultInfo.sceneType;
					resultCopy.drops.AddRange(battleResultInfo.exDrops);
					if (battleResultInfo.drops != null && battleResultInfo.drops.Count > 0)
					{
						resultCopy.drops.AddRange(battleResultInfo.drops);
					}
					openModuleQueueMessage.name = "AdventureResultPanel";
					if (battleResultInfo.sceneType == 33 || battleResultInfo.sceneType == 0)
					{
						openModuleQueueMessage.isCloseOver = true;
					}
					openModuleQueueMessage.data=resultCopy;
					openModuleQueueMessage.uiLayer = 2;
					QueueManager.AddMessage(QueueNotifyLine.QUEUE_NOTIFY_LINE_UI, openModuleQueueMessage);
				}
				else
				{
					UIManager.ShowModule("AdventureResultPanel", battleResultInfo, string.Empty, 2);
				}
			}
			else
			{
				// With no stored result there is nothing to show, so the player goes back to the
				// main scene.
				SceneManager.GotoMain();
			}
		}
	}
}
