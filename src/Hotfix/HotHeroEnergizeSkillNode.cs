/*
 * Patches HeroEnergizeSkillNode.Init so that, after the original setup, the channel skill button
 * is shown only when the hero's userId equals UserManager.roleId.
 */
using UnityEngine;
using Dalnoro.Mount;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(Module.HeroEnergizeSkillNode))]
    public static class HotHeroEnergizeSkillNode
    {
        static wxb.Hotfix __Hotfix_Init;

        [ReplaceFunction]
        public static void Init(Module.HeroEnergizeSkillNode source, HeroInfo heroInfo, Module.HeroEnergizeGroup group)
        {
            __Hotfix_Init.Invoke(source, heroInfo, group);
            GameObject _chanelSkillButton = ClassPrivateTool.GetPrivateField(source, "_chanelSkillButton", null) as GameObject;
            // A node without this private button is left as the original Init set it.
            if (_chanelSkillButton != null)
            {
                _chanelSkillButton.SetActive(heroInfo.userId == UserManager.roleId);
            }
        }
    }
}
