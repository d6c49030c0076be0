/*
 * Holds a guild icon definition together with a parameterless callback.
 */
using System;
using Qingame.Sproto;
using Dalnoro.App.UI;
using Dalnoro.Defined;
namespace Dalnoro.App
{
    public class GuildMedalDetailInfo
    {
        public GuildIconDefinition def;
        public Action callback;

    }
}
