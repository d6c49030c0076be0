/*
 * Settles fights whose result is carried inside the current scene's SceneFightInfo instead of in a
 * manager. The result panel opens only when the active scene is a FIGHT scene whose extendData is
 * a SceneFightInfo holding a BattleResultInfo under "resultInfo" in emptyHotObject. Every other
 * case, including a null emptyHotObject or a missing key, falls through to the main scene.
 */
using Qingame;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Scene;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Enums;
using Dalnoro.Module;
using Dalnoro.Utils;
using UnityEngine;

namespace Dalnoro.App.Fight
{
    /// <summary>
    /// 实物链接活动关卡战斗处理
    /// </summary>
    public class FightPlayFightHandler : FightHotfixHandler
    {
        public override void ReqSettle(bool isSkipFight = false)
        {
            if (SceneManager.currentType == SceneType.FIGHT && SceneManager.currentInfo != null && SceneManager.currentInfo.extendData is SceneFightInfo)
            {
                SceneFightInfo sceneFightInfo = SceneManager.currentInfo.extendData as SceneFightInfo;
                // After the panel is shown, a "realityType" entry in passHotData overwrites
                // fightWayType with that string converted by ToInt32.
                if (sceneFightInfo.emptyHotObject != null && sceneFightInfo.emptyHotObject.TryGetValue("resultInfo", out object resultObj) && resultObj is BattleResultInfo)
                {
                    BattleResultInfo battleResultInfo = resultObj as BattleResultInfo;
                    UIManager.ShowModule("AdventureResultPanel", battleResultInfo, string.Empty, 1);

                    if (sceneFightInfo.passHotData.TryGetValue("realityType", out string realityType))
                    {
                        sceneFightInfo.fightWayType = realityType.ToInt32();
                    }

                    // The return keeps the successful path from also reaching GotoMain.
                    return;
                }
            }
            SceneManager.GotoMain(null);
        }

    }
}
