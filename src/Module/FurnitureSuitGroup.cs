/*
 * Fills a furniture-suit panel from the game's homeworld definitions. Awake looks up six item-name
 * labels and three bonus labels under a given transform and packs them into arrays, and ShowSuit
 * then writes the suit of one furniture item into those arrays. ShowSuit reads the item's
 * definition from HomeworldDefined; when its suit id is nonzero it loads the suit's member
 * definitions and bonus effects, and otherwise every slot reads "无". Awake must run before
 * ShowSuit, which indexes the arrays Awake builds. Label colors come from the two shared static
 * colors.
 */
using System.Collections.Generic;
using Qingame;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class FurnitureSuitGroup
    {
        // ----------------- 加物品
        private UIGrid _suitItemTextGrid;

        private UILabel _suitItem0Label;
        private UILabel _suitItem1Label;
        private UILabel _suitItem2Label;
        private UILabel _suitItem3Label;
        private UILabel _suitItem4Label;
        private UILabel _suitItem5Label;

        private UILabel _suitNameLabel;
        private UILabel _suitAttr1Label;
        private UILabel _suitAttr2Label;
        private UILabel _suitAttr3Label;

        /// <summary> 六个物品的实例 </summary>
        public UILabel[] suitNameLabels;

        /// <summary> 三条属性的实例 </summary>
        public UILabel[] _suitAttrLabels;

        public static Color activeColor = new Color { r = 0.15f, g = 0.75f, b = 0.15f, a = 1 };

        public static Color inactiveColor = new Color { r = 0.36f, g = 0.21f, b = 0.07f, a = 1 };

        /// <summary>
        /// Reused buffer for the suit's member definitions: cleared at the start of every ShowSuit
        /// call and filled by GetSuitItemDefs.
        /// </summary>
        private List<HomeworldFurnitureDefintion> suitItems = new List<HomeworldFurnitureDefintion>();

        /// <summary>
        /// All paths are relative to the given transform; a missing child makes Find return null
        /// and the chained GetComponent throws.
        /// </summary>
        public void Awake(Transform transform)
        {
            _suitItemTextGrid = transform.Find("_suitItemTextGrid").GetComponent<UIGrid>();

            _suitItem0Label = transform.Find("_suitItemTextGrid/_suitItem0Label").GetComponent<UILabel>();

            _suitItem1Label = transform.Find("_suitItemTextGrid/_suitItem1Label").GetComponent<UILabel>();

            _suitItem2Label = transform.Find("_suitItemTextGrid/_suitItem2Label").GetComponent<UILabel>();

            _suitItem3Label = transform.Find("_suitItemTextGrid/_suitItem3Label").GetComponent<UILabel>();

            _suitItem4Label = transform.Find("_suitItemTextGrid/_suitItem4Label").GetComponent<UILabel>();

            _suitItem5Label = transform.Find("_suitItemTextGrid/_suitItem5Label").GetComponent<UILabel>();


            // Array order is the slot order: ShowSuit pairs suitItems[i] with suitNameLabels[i].
            suitNameLabels = new UILabel[6];

            suitNameLabels[0] = _suitItem0Label;
            suitNameLabels[1] = _suitItem1Label;
            suitNameLabels[2] = _suitItem2Label;
            suitNameLabels[3] = _suitItem3Label;
            suitNameLabels[4] = _suitItem4Label;
            suitNameLabels[5] = _suitItem5Label;


            _suitNameLabel = transform.Find("_suitNameLabel").GetComponent<UILabel>();
            _suitAttr1Label = transform.Find("_suitAttr1Label").GetComponent<UILabel>();
            _suitAttr2Label = transform.Find("_suitAttr2Label").GetComponent<UILabel>();
            _suitAttr3Label = transform.Find("_suitAttr3Label").GetComponent<UILabel>();

            // The attribute labels are stored in the order 1, 2, 3, so effect i of the suit is
            // written to _suitAttrLabels[i].
            _suitAttrLabels = new UILabel[3];
            _suitAttrLabels[0] = _suitAttr1Label;
            _suitAttrLabels[1] = _suitAttr2Label;
            _suitAttrLabels[2] = _suitAttr3Label;
        }


        /// <summary> 家具套装 </summary>
        public void ShowSuit(HomeworldFurnitureInfo itemInfo)
        {
            suitItems.Clear();
            HomeworldFurnitureDefintion refitem = HomeworldDefined.GetInstance().GetFurnitureDef(itemInfo.id);

            // A suit id of 0 means the item belongs to no suit, which is handled by the else
            // branch.
            if (refitem.suit != 0)
            {
                HomeworldDefined.GetInstance().GetSuitItemDefs(refitem.suit, suitItems);
                HomeworldFurnitureSuitDefintion suitInfo = HomeworldDefined.GetInstance().GetSuitDef(refitem.suit);

                _suitNameLabel.text = suitInfo.name;

                int haveCount = 0;
                for (int i = 0; i < suitItems.Count; ++i)
                {
                    // Suits with more than six members show only the first six; the others have no
                    // label.
                    if (suitNameLabels.Length > i)
                    {
                        suitNameLabels[i].gameObject.SetActive(true);
                        suitNameLabels[i].text = suitItems[i].name;
                        int ownedIndex = -1;
                        suitNameLabels[i].color = ownedIndex == -1 ? inactiveColor : activeColor;
                        if (ownedIndex != -1)
                        {
                            haveCount++;
                        }
                    }
                }

                // Hides the unused slots: with 4 members, slots 4 and 5 are hidden. With six or
                // more members this loop does not run.
                for (int i = suitItems.Count; i < suitNameLabels.Length; ++i)
                {
                    suitNameLabels[i].gameObject.SetActive(false);
                }

                // Shows one label per effect up to three; effects past the third are not shown,
                // and labels past the last effect are hidden.
                for (int i = 0; i < _suitAttrLabels.Length; ++i)
                {
                    if (i < suitInfo.effects.Count)
                    {
                        _suitAttrLabels[i].gameObject.SetActive(true);
                        // Each attribute label has a child named "Label" that holds the title
                        // line.
                        UILabel titleLabel = _suitAttrLabels[i].transform.Find("Label").GetComponent<UILabel>();
                        // Title is the suit name plus the required piece count, for example a suit
                        // "X" whose effect needs 3 pieces reads "X(3)".
                        titleLabel.text = suitInfo.name + "(" + suitInfo.effects[i].suitNum + ")";
                        // An effect is drawn in activeColor once its required count is at most
                        // haveCount, for example suitNum 2 with haveCount 2; otherwise it uses
                        // inactiveColor.
                        titleLabel.color = suitInfo.effects[i].suitNum > haveCount ? inactiveColor : activeColor;
                        _suitAttrLabels[i].text = HomeworldDefined.GetInstance().GetSuitAttrShow(suitInfo, i);
                        _suitAttrLabels[i].color = suitInfo.effects[i].suitNum > haveCount ? inactiveColor : activeColor;
                    }
                    else
                    {
                        _suitAttrLabels[i].gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                // This branch leaves the item-name labels' visibility as an earlier call set it,
                // but it re-activates all three attribute labels, since a previous suit may have
                // hidden some of them.
                _suitNameLabel.text = "无";
                for (int i = 0; i < suitNameLabels.Length; ++i)
                {
                    suitNameLabels[i].text = "无";
                    suitNameLabels[i].color = inactiveColor;
                }

                for (int i = 0; i < _suitAttrLabels.Length; ++i)
                {
                    _suitAttrLabels[i].gameObject.SetActive(true);
                    _suitAttrLabels[i].transform.Find("Label").GetComponent<UILabel>().text = "无";
                    _suitAttrLabels[i].text = "无";
                    _suitAttrLabels[i].color = inactiveColor;

                    UILabel label = _suitAttrLabels[i].transform.Find("Label").GetComponent<UILabel>();
                    label.text = "无";
                    label.color = inactiveColor;
                }
            }
        }
    }
}
