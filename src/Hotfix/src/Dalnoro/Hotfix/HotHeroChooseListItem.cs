/*
 * Replaces three HeroChooseListItem methods. Awake runs the original, then puts a non-caching
 * CommonIcon on the "Icon" child and writes it into the private _icon field, which RefreshUI later
 * reads back. RefreshUI runs the original, sets the icon's name label, and shows a faeries badge
 * beside the icon. The badge is created once from the "FaeriesIcon" prefab under the icon's parent
 * and found again by name afterwards, and it is hidden for heroes without faeries info. OnDisable
 * is replaced with an empty body.
 */
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.App.Faeries;
using Dalnoro.App.Loader;
using Dalnoro.Enums;
using Dalnoro.Module;
using Dalnoro.Hotfix;
using wxb;

namespace Hotfix.src.Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [wxb.ReplaceType(typeof(HeroChooseListItem))]
    class HotHeroChooseListItem
    {
        private static wxb.Hotfix __Hotfix_Awake;
        private static wxb.Hotfix __Hotfix_RefreshUI;

        [ReplaceFunction]
        public static void Awake(HeroChooseListItem item)
        {
            __Hotfix_Awake.Invoke(item);
            // The item needs a child named "Icon". Writing the component into _icon replaces
            // whatever the original Awake stored there.
            CommonIcon icon = AssetManager.AddUIComponent<CommonIcon>(item.transform.Find("Icon").gameObject);
            icon.IsCache = false;
            ClassPrivateTool.SetPrivateField(item,"_icon", icon);
        }

        [ReplaceFunction]
        public static void RefreshUI(HeroChooseListItem item)
        {
            __Hotfix_RefreshUI.Invoke(item);
            // Relies on the CommonIcon stored by the replaced Awake.
            CommonIcon iconComponent = ClassPrivateTool.GetPrivateField(item, "_icon") as CommonIcon;
            // A null heroInfo changes nothing, so an existing badge keeps its last state.
            if (item.heroInfo != null)
            {
                iconComponent.nameLabel = item.heroInfo.name;
                iconComponent.SetCommonLabel(true);
                UnityEngine.Transform parentTransform = iconComponent.transform.parent;
                if (parentTransform != null)
                {
                    FaeriesInfo info = FaeriesManager.GetMyHeroFaeriesInfo(item.heroInfo);
                    if (info != null && info.def != null)
                    {
                        IconLoad icon = null;
                        // The lookup by name finds the badge created by an earlier refresh,
                        // because it is named "FaeriesIcon" below, so only one is ever added per
                        // parent.
                        UnityEngine.Transform subTransform = parentTransform.Find("FaeriesIcon");
                        if (subTransform == null)
                        {
                            UnityEngine.GameObject subObj = AssetManager.GetUIMixePrefab("FaeriesIcon");
                            if (subObj != null)
                            {
                                UITexture faeriesIcon = NGUITools.AddChild(parentTransform.gameObject, subObj).GetComponent<UITexture>();
                                faeriesIcon.depth = 998;
                                // Badge size and position scale with the icon width relative to
                                // 100. Example: width 150 gives ratio 1.5, a 45 by 45 badge, and
                                // position (-61.05, 10.2, 0).
                                float scaleRatio = iconComponent.GetIconWidth() / 100f;
                                faeriesIcon.depth = 998;
                                faeriesIcon.width = (int)(30f * scaleRatio);
                                faeriesIcon.height = faeriesIcon.width;
                                faeriesIcon.name = "FaeriesIcon";
                                faeriesIcon.transform.localPosition = new UnityEngine.Vector3(-40.7f, 6.8f, 0f) * scaleRatio;
                                icon = faeriesIcon.transform.AddComponent<IconLoad>();
                            }
                        }
                        else
                        {
                            icon = subTransform.transform.GetComponent<IconLoad>();
                        }
                        if (icon != null)
                        {
                            // The badge is reactivated here because the branch for heroes without
                            // faeries info may have hidden it.
                            icon.gameObject.SetActive(true);
                            icon.Init(HotfixAssetChildPath.IconFaeries, info.def.icon);
                        }
                    }
                    else
                    {
                        UnityEngine.Transform subTransform = parentTransform.Find("FaeriesIcon");
                        if (subTransform != null)
                        {
                            subTransform.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The empty body means the original OnDisable logic no longer runs when the item is
        /// disabled.
        /// </summary>
        [ReplaceFunction]
        static void OnDisable(HeroChooseListItem item)
        {
        }
    }
}
