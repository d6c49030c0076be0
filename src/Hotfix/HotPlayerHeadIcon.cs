/*
 * Extends the player head icon through a companion HotfixItem bound to PlayerHeadIconExtend. Awake
 * runs the original Awake and then makes sure that item exists and is initialised. The levelLabel
 * property is redirected to the extend object, so until it is attached, reads return an empty
 * string and writes are dropped. Refresh hides "Panel/Flag" before the original Refresh runs, and
 * OnLoadBorderConplect re-runs the border effect's OnEnable after the original load. ShowFlag sets
 * or hides the sprite under "UIPanel/Flag".
 */
using UnityEngine;
using wxb;
using Dalnoro.Defined;
using Dalnoro.App.Version;
using Dalnoro.App.UI;
using Dalnoro.Module;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(PlayerHeadIcon))]
    class HotPlayerHeadIcon
    {
        static wxb.Hotfix __Hotfix_Awake;
        static wxb.Hotfix __Hotfix_Refresh;
        static wxb.Hotfix __Hotfix_set_levelLabel;
        static wxb.Hotfix __Hotfix_get_levelLabel;
        static wxb.Hotfix __Hotfix_OnLoadBorderConplect;

        [ReplaceFunction]
        static void Awake(PlayerHeadIcon icon)
        {
            __Hotfix_Awake.Invoke(icon);
            var hotfixItem = icon.GetComponent<HotfixItem>();
            if (hotfixItem == null)
            {
                hotfixItem = icon.transform.AddComponent<HotfixItem>();
            }
            // Type.Name gives the bare class name, "PlayerHeadIconExtend", without its namespace.
            hotfixItem.InitWithHotfixName(typeof(PlayerHeadIconExtend).Name);
        }

        [ReplaceFunction]
        static void Refresh(PlayerHeadIcon icon)
        {
            // Hidden before the original Refresh runs, so anything that Refresh does to the flag
            // comes afterwards.
            var flag = icon.transform.Find("Panel/Flag");
            if (flag != null)
            {
                flag.gameObject.SetActive(false);
            }
            __Hotfix_Refresh.Invoke(icon);
        }

        [ReplaceFunction]
        static void set_levelLabel(PlayerHeadIcon icon, string value)
        {
            var hotfixItem = icon.GetComponent<HotfixItem>();
            if (hotfixItem != null )
            {
                var extend = hotfixItem.panel as PlayerHeadIconExtend;
                if (extend != null)
                {
                    extend.levelLabel = value;
                }
            }
        }

        [ReplaceFunction]
        static string get_levelLabel(PlayerHeadIcon icon)
        {
            var hotfixItem = icon.GetComponent<HotfixItem>();
            if (hotfixItem != null)
            {
                var extend = hotfixItem.panel as PlayerHeadIconExtend;
                if (extend != null)
                {
                    return extend.levelLabel;
                }
            }
            // Also returned when the HotfixItem's panel is not a PlayerHeadIconExtend.
            return string.Empty;
        }

        [ReplaceFunction]
        static void OnLoadBorderConplect(PlayerHeadIcon icon, GameObject target, string targetName)
        {
            __Hotfix_OnLoadBorderConplect.Invoke(icon, target, targetName);
            var targetTran = icon.transform.Find("BorderIcon");
            var effect = targetTran.GetComponent<ViewCuttingToShader>();
            if (effect != null)
            {
                // The effect's private OnEnable runs again once the border has loaded, in addition
                // to its normal run when the component is enabled.
                effect.CallPrivateMethod("OnEnable");
            }
        }

        /// <summary>
        /// A null or empty name hides the flag; any other name shows it and sets the UISprite's
        /// spriteName. Nothing happens when "UIPanel/Flag" is absent.
        /// </summary>
        public static void ShowFlag(PlayerHeadIcon icon, string name)
        {
            var flag = icon.transform.Find("UIPanel/Flag");
            if(flag !=null)
            {
                if(string.IsNullOrEmpty(name))
                {
                    flag.gameObject.SetActive(false);
                    return;
                }
                flag.gameObject.SetActive(true);
                var sp = flag.GetComponent<UISprite>();
                if(sp != null)
                {
                    sp.spriteName = name;
                }
            }
        }
    }
}
