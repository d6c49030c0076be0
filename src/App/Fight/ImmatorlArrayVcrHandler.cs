/*
 * Finishes replay playback for the immortal array. Settlement matches the fight handler: it uses
 * ImmortalArrayManager.resultTemp, or the main scene when that is null. The return path, however,
 * picks its sub panel from the static ImmortalArraySubAreaLogItem.PlayVcrIsBoss flag rather than
 * from the result.
 */
using Qingame;
using UnityEngine;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Scene;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Enums;
using Dalnoro.Module;

namespace Dalnoro.App.Fight
{
    public class ImmatorlArrayVcrHandler : FightHotfixHandler
    {
        public override void ReqSettle(bool isSkipFight = false)
        {
            if (ImmortalArrayManager.resultTemp != null)
            {
                UIManager.ShowModule("AdventureResultPanel", ImmortalArrayManager.resultTemp, string.Empty, 1);
            }
            else
            {
                SceneManager.GotoMain(null);
            }
        }

        public override void ChangeSceneJump()
        {
            UIManager.ShowModule(typeof(ImmortalArrayMainPanel).Name);
            // After ImmortalArrayMainPanel opens, a false flag opens the sub-area panel and a true
            // flag opens the boss panel.
            if (!ImmortalArraySubAreaLogItem.PlayVcrIsBoss)
            {
                UIManager.ShowModule(typeof(ImmortalArraySubAreaPanel).Name);
            }
            else
            {
                UIManager.ShowModule(typeof(ImmortalArraySubFightBossPanel).Name);
            }
        }
        public override FuncFixedId GetSkipFuncId()
        {

            return FuncFixedId.IMMORTAL_ARRAY;
        }
    }
}
