/*
 * Replaces three methods of HeroSelectItem, a hero entry in the selection list. After running each
 * original, it renames the item's transform, sets or clears the icon name from
 * HotHeroSelectPanel.ShowName, shows a fetter flag, and rebuilds the lock state under FlagGroup.
 */
using UnityEngine;

using wxb;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Loader;
using Dalnoro.Enums;
using Dalnoro.App.Util;
using Dalnoro.Defined;


namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease, ReplaceType(typeof(Dalnoro.Module.HeroSelectItem))]
    class HotHeroSelectItem
    {
        /// <summary>
        /// Invoking one of these runs the replaced type's own implementation before the added
        /// steps.
        /// </summary>
        static wxb.Hotfix __Hotfix_Init;
        static wxb.Hotfix __Hotfix_RefreshUI;
        static wxb.Hotfix __Hotfix_CheckLock;

        [ReplaceFunction]
        static void Init(Dalnoro.Module.HeroSelectItem source, Dalnoro.Module.HeroSelectItemInfo info)
        {
            __Hotfix_Init.Invoke(source, info);
            // Each data index gets its own transform name; for example, index 3 gives
            // HeroSelectItem3.
            source.transform.name = "HeroSelectItem" + source.dataIndex;
        }

        [ReplaceFunction]
        public static void RefreshUI(Dalnoro.Module.HeroSelectItem source)
        {
            __Hotfix_RefreshUI.Invoke(source);
            var _icon = source.GetPrivateField("_icon") as CommonIcon;
            if (HotHeroSelectPanel.ShowName && source.Info.heroInfo != null)
            {
                _icon.nameLabel = source.Info.heroInfo.name;
            }
            else
            {
                _icon.nameLabel = string.Empty;
            }

            // The fetter flag starts hidden. It shows only when the item has a hero and
            // HotHeroManager.CheckInFetter returns false. If there is no Grid/fetterFlag child,
            // this step is skipped.
            var fetterFlag = source.transform.Find("Grid/fetterFlag");
            if(fetterFlag!=null)
            {
                fetterFlag.gameObject.SetActive(false);
                if (source.Info.heroInfo != null)
                {
                    fetterFlag.gameObject.SetActive(!HotHeroManager.CheckInFetter(source.Info.heroInfo, false));
                }
            }
        }

        /// <summary>
        /// Does not call the original. It hides every child of FlagGroup, then shows LockFlag and
        /// grays the icon only for locked items, so a reused item keeps no old flag.
        /// </summary>
        [ReplaceFunction]
        static void CheckLock(Dalnoro.Module.HeroSelectItem source)
        {
            var _icon = source.GetPrivateField("_icon") as CommonIcon;
            NGUITools.SetActiveChildren(source.transform.Find("FlagGroup").gameObject, false);
            if (source.Info.isLock)
            {
                var trans = source.transform.Find("FlagGroup/LockFlag");

                if (trans != null)
                {
                    trans.gameObject.SetActive(true);
                }
                _icon.SetGray(true);
            }
            else
            {
                _icon.SetGray(false);
            }
        }

    }

}
