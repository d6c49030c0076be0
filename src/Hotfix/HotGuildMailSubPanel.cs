/*
 * Runs GuildMailSubPanel's own RefreshUI first, then re-enables the title and content inputs of
 * the guild mail form and caps them at 20 and 100 characters.
 */
using Qingame.Sproto;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Guild;
using Dalnoro.App.Login;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(GuildMailSubPanel))]
    public class HotGuildMailSubPanel
    {
        private static wxb.Hotfix __Hotfix_RefreshUI;

        [ReplaceFunction]
        public static void RefreshUI(GuildMailSubPanel panel)
        {
            // Because the replaced refresh runs first, the enabled flags and character limits set
            // below take precedence over anything it assigns.
            __Hotfix_RefreshUI.Invoke(panel);

            UIInput _titleInput = ClassPrivateTool.GetPrivateField(panel, "_titleInput") as UIInput;
            UIInput _contentInput = ClassPrivateTool.GetPrivateField(panel, "_contentInput") as UIInput;
            _titleInput.enabled = true;
            _contentInput.enabled = true;
            _titleInput.characterLimit = 20;
            _contentInput.characterLimit = 100;
        }
    }
}
