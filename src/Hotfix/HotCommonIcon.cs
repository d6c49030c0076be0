/*
 * Patches CommonIcon's rank row and equipment icon, and adds Init helpers for furniture, faeries,
 * pet skins and pets. RefreshEquipView, Refresh, Awake and Clear each run the replaced method
 * through its __Hotfix_ handle and adjust the _rankSelector grid around it. The cell height
 * becomes 18 when a rank above 10 is shown and goes back to 10 on refresh and clear. The EquipInfo
 * Init passes the inscription rank and icon from HotEquipInfoUtil to the generic Init.
 */
using System;
using Dalnoro.App;
using Dalnoro.App.Property;
using Dalnoro.Enums;
using Dalnoro.Defined;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.Sound;
using wxb;
using Dalnoro.Util;
using Dalnoro.App.Pet;
using Dalnoro.App.Notify;
using Dalnoro.Module;
using Dalnoro.App.UI;
using Dalnoro.App.Faeries;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(CommonIcon))]
    [AutoInitAndRelease]
    public static class HotCommonIcon
    {
        private static wxb.Hotfix __Hotfix_RefreshEquipView;
        private static wxb.Hotfix __Hotfix_Refresh;
        private static wxb.Hotfix __Hotfix_Awake;
        private static wxb.Hotfix __Hotfix_Clear;
        private static wxb.Hotfix __Hotfix_Init_0;

        [ReplaceFunction]
        static string RefreshEquipView(CommonIcon icon)
        {
            // The replaced method produces the icon name first; the rank tweak and icon override
            // are applied on top of its result.
            var iconName = (string)__Hotfix_RefreshEquipView.Invoke(icon);
            // Unboxing _rank as byte throws if the field holds another type or null. Any exception
            // is swallowed, so the icon name is still returned.
            try
            {
                var abyssCoreRank = (byte)ClassPrivateTool.GetPrivateField(icon, "_rank");
                // For ranks above 10 the selector is called with 10 and the rank, so rank 13 gives
                // SelectItem(10, 13) with 18-unit cells.
                if (abyssCoreRank > 10)
                {
                    var _rankSelector = ClassPrivateTool.GetPrivateField(icon, "_rankSelector") as ItemSelector;
                    var grid = _rankSelector.GetComponent<UIGrid>();
                    if (grid != null)
                    {
                        grid.cellHeight = 18f;
                    }
                    _rankSelector.SelectItem(10, abyssCoreRank);
                }
            }
            catch
            {
                // ignored
            }

            // This unboxing sits outside the try, so a non-uint field throws. A nonzero id such as
            // 2051 returns "Icon/Equip/2051" instead of the computed name.
            uint iconId = (uint)ClassPrivateTool.GetPrivateField(icon, "_changIconId");
            if (iconId != 0)
            {
                return "Icon/Equip/" + iconId;
            }

            return iconName;
        }

        public static void InitFurniture(this CommonIcon icon, HomeworldFurnitureInfo info, int level = -1)
        {
            // Level -1 means the furniture's own level is used. Other values are cast to byte
            // unchecked, so 300 becomes 44.
            if (level == -1)
            {
                icon.Init(9, info.Def, level: (byte)info.level);
            }
            else
            {
                icon.Init(9, info.Def, level: (byte)level);
            }
        }
        [ReplaceFunction]
        static void Refresh(CommonIcon icon)
        {
            var _rankSelector = ClassPrivateTool.GetPrivateField(icon, "_rankSelector") as ItemSelector;
            var grid = _rankSelector.GetComponent<UIGrid>();
            if (grid != null)
            {
                // The height is reset to 10 before the replaced Refresh, so 18 left over from an
                // earlier high rank does not carry over.
                grid.cellHeight = 10f;
            }
            __Hotfix_Refresh.Invoke(icon);
        }

        [ReplaceFunction]
        static void Awake(CommonIcon icon)
        {
            __Hotfix_Awake.Invoke(icon);
            var _rankSelector = ClassPrivateTool.GetPrivateField(icon, "_rankSelector") as ItemSelector;
            // The rank selector's items are set up once the replaced Awake has run.
            _rankSelector.InitItem();
        }

        [ReplaceFunction]
        static void Clear(CommonIcon icon)
        {
            // Convert.ToBoolean turns a null field into false, so an icon whose field is unset
            // skips the reset and goes straight to the replaced Clear.
            bool _isAwake = Convert.ToBoolean(ClassPrivateTool.GetPrivateField(icon, "_isAwake"));
            if (_isAwake)
            {
                icon.isShowBorder = true;
                var _rankSelector = ClassPrivateTool.GetPrivateField(icon, "_rankSelector") as ItemSelector;
                var grid = _rankSelector.GetComponent<UIGrid>();
                if (grid != null)
                {
                    grid.cellHeight = 10f;
                }
            }

            __Hotfix_Clear.Invoke(icon);
        }

        /// <summary>
        /// The name given to ReplaceFunction picks which Init overload this one replaces.
        /// </summary>
        [ReplaceFunction("__Hotfix_Init_0")]
        public static void Init(CommonIcon icon, EquipInfo info)
        {
            icon.Init(3, info.definition, rank: HotEquipInfoUtil.GetEquipInscriptionRank(info), iconId: HotEquipInfoUtil.GetEquipInscriptionIcon(info));
        }

        public static void Init(this CommonIcon icon, FaeriesInfo info)
        {
            // Faeries level 5 gives the label "Lv.5".
            icon.Init((byte)IconType.Faeries, info.faeriesId);
            icon.numLabel = "Lv." + info.level;
        }

        public static void Init(this CommonIcon icon, PetSkinInfo info)
        {
            icon.Init((byte)IconType.PetSkin, info.id);
            icon.numLabel = "Lv." + info.level;
        }
        
        public static void Init(this CommonIcon icon, PetNewInfo info, bool isShowLv = false)
        {
            icon.Init((byte)IconType.Pet, info.petId, rank: info.definition.quality, isShowBorder: true, iconId: info.headIconId);
            // The level label is set only when isShowLv is true; otherwise numLabel is left as
            // Init set it.
            if (isShowLv)
            {
                icon.numLabel = "Lv." + info.level;
            }
        }
    }
}
