/*
 * Replaces FightHeroBuffPanel.RefreshItemList and reads the panel's private fields by name through
 * ClassPrivateTool. It colours the hero's name green for members and red otherwise. It then fills
 * items from the hero's buff list, hides unused items, repositions the grid, widens the background
 * by whole grid columns and re-anchors the child widgets. Nothing happens when the _grid transform
 * has no UIGrid.
 */
using Dalnoro.App.Fight;
using Dalnoro.App.Unit;
using Dalnoro.Defined;
using Dalnoro.Module;
using System.Collections.Generic;

namespace Dalnoro.Hotfix
{
    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(FightHeroBuffPanel))]
    class HotFightHeroBuffPanel
    {
        [wxb.ReplaceFunction]
        static void RefreshItemList(FightHeroBuffPanel source)
        {
            var grid = ClassPrivateTool.GetPrivateField(source, "_grid") as UnityEngine.Transform;
            var uiGrid = grid.GetComponent<UIGrid>();
            if (uiGrid != null)
            {
                var fightHero = ClassPrivateTool.GetPrivateField(source, "_fightHero") as FightHeroMobile;

                var nameLabelTran = source.transform.Find("NameLabel");
                if (nameLabelTran != null)
                {
                    if (fightHero.heroInfo != null)
                    {
                        if (fightHero.isMember)
                        {
                            nameLabelTran.GetComponent<UILabel>().text = Utils.TextColorUtil.GetGreen(fightHero.heroInfo.name);
                        }
                        else
                        {
                            nameLabelTran.GetComponent<UILabel>().text = Utils.TextColorUtil.GetRed(fightHero.heroInfo.name);
                        }
                    }
                }
                var itemList = ClassPrivateTool.GetPrivateField(source, "_itemList") as List<FightHeroBuffItem>;
                var bg = ClassPrivateTool.GetPrivateField(source, "_bg") as UIWidget;
                var bgx = (float)ClassPrivateTool.GetPrivateField(source, "_bgX");
                var buffInfoList = fightHero.buffHandler.buffInfoList;
                int shownCount = 0;
                // Only buffs with a definition and a non-zero icon take a slot, and at most three
                // rows' worth are shown. For example, a maxPerLine of 4 caps the panel at 12
                // items.
                int max = 3 * uiGrid.maxPerLine;
                for (int i = 0; i < buffInfoList.Count; i++)
                {
                    if (buffInfoList[i].buffDef != null && buffInfoList[i].buffDef.iconId != 0)
                    {
                        // The running count is passed to the private GetItem, so consecutive items
                        // are requested only for buffs that are shown.
                        var item = ClassPrivateTool.CallPrivateMethod(source, "GetItem", new object[] { shownCount }) as FightHeroBuffItem;
                        item.gameObject.SetActive(true);
                        item.Init(buffInfoList[i].buffDef, buffInfoList[i].buffList);
                        shownCount += 1;
                        if (shownCount >= max)
                        {
                            break;
                        }
                    }
                }
                // Every list entry beyond the ones just filled is switched off.
                for (int i = shownCount; i < itemList.Count; i++)
                {
                    itemList[i].gameObject.SetActive(false);
                }
                uiGrid.Reposition();
                // The count becomes the index of the last shown item, so the width grows by one
                // cell per extra column. With maxPerLine 3, five items give 4/3 = 1, which adds
                // one cellWidth to _bgX. Zero or one item adds nothing.
                if (shownCount > 0)
                {
                    shownCount--;
                }
                bg.width = (int)bgx + (int)uiGrid.cellWidth * (shownCount / uiGrid.maxPerLine);
                var ar = bg.GetComponentsInChildren<UIWidget>();
                if (ar != null)
                {
                    for (int i = 0; i < ar.Length; i++)
                    {
                        // Child widgets are re-anchored after the width change so they follow the
                        // resized background.
                        ar[i].ResetAndUpdateAnchors();
                    }
                }
            }
        }
    }
}
