/*
 * Overrides only the post-fight scene jump, so that GearMainPanel reopens after a gear fight;
 * every other step keeps the base FightHotfixHandler behavior.
 */
using Qingame;
using UnityEngine;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Scene;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Enums;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Module;

namespace Dalnoro.App.Fight
{
    public class GearFightHandler : FightHotfixHandler
    {
        public override void ChangeSceneJump()
        {
            UIManager.ShowModule(HotfixUIModuleName.GearMainPanel);
        }

    }
}
