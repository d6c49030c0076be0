/*
 * Replaces ScoreGachaPanel's click, enable, disable and Awake handlers with empty bodies, so none
 * of them does anything for that panel.
 */
using Spine.Unity;
using Dalnoro.App;
using Dalnoro.App.Gacha;
using Dalnoro.App.Item;
using Dalnoro.App.Loader;
using Dalnoro.App.Mail;
using Dalnoro.App.Property;
using Dalnoro.App.Sound;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Module;
using Dalnoro.UI;
using UnityEngine;

namespace Dalnoro.Hotfix
{
    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(Dalnoro.Module.ScoreGachaPanel))]
    public class HotScoreGachaPanel
    {
        /// <summary>
        /// Score gacha clicks do nothing here; GachaNewPanel opens ScoreGachaNewPanel through
        /// OnClickScoreBtn.
        /// </summary>
        [wxb.ReplaceFunction]
        public static void OnClickScoreGacha(ScoreGachaPanel source,GameObject go)
        {
        }

        [wxb.ReplaceFunction]
        public static void OnEnable(ScoreGachaPanel source)
        {
        }

        [wxb.ReplaceFunction]
        public static void OnDisable(ScoreGachaPanel source)
        {
        }

        /// <summary>
        /// Awake is also empty, although HotGachaNewPanel.Awake still updates this panel's UIPanel
        /// order.
        /// </summary>
        [wxb.ReplaceFunction]
        public static void Awake(ScoreGachaPanel source)
        {
        }
    }
}
