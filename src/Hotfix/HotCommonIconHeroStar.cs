using System.Runtime.Remoting.Messaging;
using Dalnoro.Game;
using Dalnoro.App.Property;
using Dalnoro.Enums;
using Dalnoro.Defined;
using UnityEngine;
using Dalnoro.App.Server;
using Dalnoro.Game.UI;
using Dalnoro.App.Setting;
using Dalnoro.App.Cache;
using Dalnoro.App.Sound;
using wxb;
using Dalnoro.App.Notify.UI;
using Dalnoro.Defined.Sproto;
using Dalnoro.Game.Audio;
using WXB;
using Dalnoro.Util;
using Dalnoro.App.Pet;
using Dalnoro.App.Equips;
using Dalnoro.App.Home;
using Dalnoro.App.Notify;
using Dalnoro.Util.Security;
using Dalnoro.Common;
using Dalnoro.Proto;
using Dalnoro.App.UtilBridge.Char;
using UnityEngine.SceneManagement;
using Dalnoro.Common.Log;
using Dalnoro.Quest;
using Mogo.Quest.Objects;
using Dalnoro.App.PlayEmoji;
using Dalnoro.Module;
using Dalnoro.App.Hero;
using Dalnoro.Plot;
using Dalnoro.Sproto;
using Dalnoro.App.NPer.Timing;
using Dalnoro.App.NPer.UI;
using Dalnoro.App.CollectionPlot;
using Debug = Dalnoro.Game.Debug;
using Dalnoro.App.UI;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// Helpers that move the star row's grid anchor and relay it out at once, so the change shows
    /// immediately.
    /// </summary>
    [ReplaceType(typeof(CommonIconHeroStar))]
    [AutoInitAndRelease]
    public class HotCommonIconHeroStar
    {
        public static void SetAnchorLeftBottom(CommonIconHeroStar source)
        {
            var _grid = (UIGrid)ClassPrivateTool.GetPrivateField(source, "_grid");
            _grid.pivot = UIWidget.Pivot.BottomLeft;
            _grid.Reposition();
        }

        public static void SetAnchorBottom(CommonIconHeroStar source)
        {
            var _grid = (UIGrid)ClassPrivateTool.GetPrivateField(source, "_grid");
            _grid.pivot = UIWidget.Pivot.Bottom;
            _grid.Reposition();
        }
    }
}
