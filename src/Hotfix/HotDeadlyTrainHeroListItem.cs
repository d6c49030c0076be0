/*
 * Patches the deadly-train hero list item so that a NameLabel child, when present, shows the
 * hero's name or is hidden when there is no hero, before the original refresh runs. RefreshUI also
 * turns on the icon's common label after the original has run. RefreshItemView replaces the
 * original outright and only hides the star group.
 */
using UnityEngine;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Module;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(DeadlyTrainHeroListItem))]
    internal class HotDeadlyTrainHeroListItem
    {
        private static wxb.Hotfix __Hotfix_RefreshUI;
        private static wxb.Hotfix __Hotfix_RefreshFightItem;

        #region HotfixFunction

        [ReplaceFunction]
        private static void RefreshUI(DeadlyTrainHeroListItem item)
        {
            // Lookup and label errors are swallowed, so the original refresh still runs even when
            // NameLabel has no UILabel component.
            try
            {
                Transform nameLabel = item.transform.Find("NameLabel");
                if (nameLabel != null)
                {
                    if (item.Info != null)
                    {
                        nameLabel.gameObject.SetActive(true);
                        nameLabel.GetComponent<UILabel>().text = item.Info.name;
                    }
                    else
                    {
                        nameLabel.gameObject.SetActive(false);
                    }
                }
            }
            catch { }
            __Hotfix_RefreshUI.Invoke(item);
            // Applied after the original runs, so this label setting is the one that takes effect.
            item._icon.SetCommonLabel(true);
        }
        /// <summary>
        /// Same name handling as RefreshUI, but driven by the info argument instead of item.Info,
        /// so a null info hides the label.
        /// </summary>
        [ReplaceFunction]
        private static void RefreshFightItem(DeadlyTrainHeroListItem item, HeroInfo info)
        {
            try
            {
                Transform nameLabel = item.transform.Find("NameLabel");
                if (nameLabel != null)
                {
                    if (info != null)
                    {
                        nameLabel.gameObject.SetActive(true);
                        nameLabel.GetComponent<UILabel>().text = info.name;
                    }
                    else
                    {
                        nameLabel.gameObject.SetActive(false);
                    }
                }
            }
            catch { }
            __Hotfix_RefreshFightItem.Invoke(item, info);
        }

        /// <summary>
        /// No handle to the original is kept, so the original body is not called. The star group is
        /// hidden and nothing else is drawn.
        /// </summary>
        [ReplaceFunction]
        private static void RefreshItemView(DeadlyTrainHeroListItem item)
        {
            CommonIconHeroStar _startGroup = ClassPrivateTool.GetPrivateField(item, "_startGroup") as CommonIconHeroStar;
            if (_startGroup != null)
            {
                _startGroup.gameObject.SetActive(false);
            }
        }
        #endregion
    }
}
