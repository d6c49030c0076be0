/*
 * Replaces GuildEliteActionHandler.Enter and HasRankListData. Enter sends c4111 with no arguments
 * and, in the reply, reads Hurt and AwardList and builds a winning BattleResultInfo. It then
 * either calls the handler's own LookComFight for a skipped fight or starts a watch fight with a
 * scene based on today's elite action definition. After that it increments the use count and calls
 * DispatchEliteActionEnd. HasRankListData decides whether the cached ranking needs fetching again.
 */
#region

using System;
using System.Collections.Generic;
using Qingame.Sproto;
using UnityEngine;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Fight;
using Dalnoro.App.Guild;
using Dalnoro.App.Net;
using Dalnoro.App.Scene;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using wxb;

#endregion

namespace Dalnoro.Hotfix
{
    

[AutoInitAndRelease]
    [ReplaceType(typeof(GuildEliteActionHandler))]
    internal class HotGuildEliteActionHandler
    {
        [ReplaceFunction]
        public static void Enter(GuildEliteActionHandler handler, FightParam param)
        {
            FightManager.AddLookFight();
            // Runs when the reply arrives. A null result or null Data still produces a win with
            // hurt 0 and no drops.
            var callback = new Action<SpRpcResult>(result =>
            {
                long hurt = 0;
                List<DuplicateDropBoxInfo> drops = new List<DuplicateDropBoxInfo>();
                if (result != null && result.Data != null)
                {
                    if (result.Data["Hurt"] != null)
                    {
                        hurt = result.Data["Hurt"].AsLong();
                    }
                    // Each AwardList entry becomes one DuplicateDropBoxInfo.
                    var awardList = SpUtil.ToSpObjectArray(result.Data["AwardList"]);
                    if (awardList != null)
                    {
                        drops.Clear();
                        for (int i = 0; i < awardList.Length; i++)
                        {
                            var drop = DuplicateDropBoxInfo.CreateFromPropProto(awardList[i]);
                            drops.Add(drop);
                        }
                    }
                }

                handler.adresult = new BattleResultInfo();
                handler.adresult.isWin = true;
                handler.adresult.labelName = LangDefined.GetText("伤害");
                // Hurt is passed as text under HurtNum; for example, a Hurt of 12345 becomes
                // "12345".
                handler.adresult.passHotData["HurtNum"] = hurt.ToString();
                handler.adresult.drops.AddRange(drops);
                handler.adresult.sceneType = 32;
                handler.adresult.isSkipFight = param.isSkipFight; // 战斗是否自动结束
                // The fight is started before useTimes is incremented and the end event is raised,
                // so listeners see the updated count.
                HotfixLookComFight(handler, param.isSkipFight);
                handler.currentInfo.useTimes++;
                ClassPrivateTool.CallPrivateMethod(handler, "DispatchEliteActionEnd");
                Debug.LogWarning("handler.adresult.labelNum:" + handler.adresult.labelNum);
            });

            SocketConnection.SendAsync("c4111", null, callback);
        }

        /// <summary>
        /// A skipped fight goes to the private LookComFight and returns. Otherwise the scene is the
        /// level background of today's weekday entry when its bgPreview is nonzero, falling back to
        /// section 10009's background. sceneDef stays null if both lookups fail.
        /// </summary>
        private static void HotfixLookComFight(GuildEliteActionHandler handler, bool isSkip)
        {
            if (isSkip)
            {
                ClassPrivateTool.CallPrivateMethod(handler, "LookComFight", isSkip);
                return;
            }

            var fightInfo = new SceneFightInfo();
            fightInfo.fightWayType = 32;
            var serverDate = TimeManager.GetServerLocalDateTime();
            var data = GuildEliteActionDefined.GetInstance().GetDef(serverDate.DayOfWeek);
            if (data != null)
            {
                var lv = DuplicateDefined.GetInstance().GetLevelDefinition(data.sectionId, data.levelId);
                if (lv != null && lv.bgPreview != 0)
                {
                    fightInfo.sceneDef = SceneDefined.GetInstance().GetSceneFightDefinition(lv.bgPreview);
                }
            }

            if (fightInfo.sceneDef == null)
            {
                var sectionDef = DuplicateDefined.GetInstance().GetSectionDefinition(10009);
                if (sectionDef != null)
                {
                    fightInfo.sceneDef = SceneDefined.GetInstance().GetSceneFightDefinition(sectionDef.bgPreview);
                }
            }

            FightManager.LookFight(fightInfo);
        }


        /// <summary>
        /// Returns true when the cache time is not today, or when it is more than
        /// HotRankManager.FixLimitTime seconds old. For example, a limit of 300 and a cache 400
        /// seconds old gives true.
        /// </summary>
        [ReplaceFunction]
        public static bool HasRankListData(GuildEliteActionHandler handler)
        {
            var cacheTime = (DateTime) ClassPrivateTool.GetPrivateField(handler, "_cacheTime");
            if (!TimeManager.IsInTodayTimeLocal(cacheTime))
            {
                return true;
            }

            return (TimeManager.GetServerLocalDateTime() - cacheTime).TotalSeconds > HotRankManager.FixLimitTime;
        }
    }
}
