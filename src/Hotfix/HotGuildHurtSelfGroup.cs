/*
 * Refreshes the player's guild damage progress display, in place of GuildHurtSelfGroup.RefreshUI.
 * It reads four private widgets by name and sets the guild icon. It then asks ProjectDefined for
 * the ratio that matches the current hurtNum, and that call also writes the required amount into
 * needExp.
 */
using Dalnoro.App;
using Dalnoro.App.Guild;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using UnityEngine;
using wxb;
namespace Dalnoro.Hotfix
{
    /// <summary>
    ///我的战力
    /// </summary>
    [ReplaceType(typeof(GuildHurtSelfGroup))]
    [AutoInitAndRelease]
    class HotGuildHurtSelfGroup
    {
        private static wxb.Hotfix __Hotfix_RefreshUI;

        [ReplaceFunction]
        static void RefreshUI(GuildHurtSelfGroup group)
        {
            UILabel _hurtExpLabel = ClassPrivateTool.GetPrivateField(group, "_hurtExpLabel") as UILabel;
            UILabel _ratioLabel = ClassPrivateTool.GetPrivateField(group, "_ratioLabel") as UILabel;
            IconLoad _guildTex = ClassPrivateTool.GetPrivateField(group, "_guildTex") as IconLoad;
            UISlider _slider = ClassPrivateTool.GetPrivateField(group, "_slider") as UISlider;

            _guildTex.Init("Icon/Guild", GuildManager.currentGuildInfo.guildIcon);
            long needExp = 0;
            var ratio = ProjectDefined.GetInstance().GetEliteHurtRatio(GuildManager.guildEliteActionHandler.hurtNum, ref needExp);
            // A needExp of 0 returns before the division, so the labels and slider stay unchanged
            // while the icon is still updated.
            if (needExp == 0)
            {
                return;
            }
            _hurtExpLabel.text = string.Format("{0}/{1}", GuildManager.guildEliteActionHandler.hurtNum, needExp);
            // The float cast stops integer truncation: hurtNum 300 with needExp 1200 gives a
            // slider value of 0.25.
            _slider.value = GuildManager.guildEliteActionHandler.hurtNum / (float)needExp;
            _ratioLabel.text = ratio.ToString();
        }

    }
}
