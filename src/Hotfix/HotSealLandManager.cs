/*
 * Replaces SealLandManager.LookComFight. With isSkip it defers to the original; otherwise it
 * starts a view-only fight itself. It picks the fight scene from the current definition's
 * bgPreview and falls back to its section's bgPreview.
 */
using Dalnoro.App.Fight;
using Dalnoro.App.Scene;
using Dalnoro.App.SealLand;
using Dalnoro.Defined;
using UnityEngine;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(Dalnoro.App.SealLand.SealLandManager))]
    class HotSealLandManager
    {
        [ReplaceFunction]
        static void LookComFight(bool isSkip)
        {
            if (isSkip)
            {
                //跳过共享动画直接进讨伐
                Dalnoro.App.SealLand.SealLandManager.LookComFight(isSkip);
                return;
            }

            SceneFightInfo fightInfo = new SceneFightInfo();
            fightInfo.fightWayType = 26;
            if (Dalnoro.App.SealLand.SealLandManager.definition.bgPreview != 0u)
            {
                //改讨伐场景
                SceneDefinition def = SceneDefined.GetInstance().GetSceneFightDefinition(Dalnoro.App.SealLand.SealLandManager.definition.bgPreview);
                fightInfo.sceneDef = def;
            }
            // Also covers a non-zero bgPreview that matches no scene definition.
            if (fightInfo.sceneDef == null)
            {
                var sectionDef= DuplicateDefined.GetInstance().GetSectionDefinition(Dalnoro.App.SealLand.SealLandManager.definition.sectionId);
                SceneDefinition def = SceneDefined.GetInstance().GetSceneFightDefinition(sectionDef.bgPreview);
                fightInfo.sceneDef = def;

            }
            FightManager.LookFight(fightInfo);

        }
    }
}
