/*
 * Fills a furniture set panel: the set name, up to six piece labels coloured by whether a matching
 * piece is present, and up to three bonus labels. ShowSuit checks against a room's furniture, and
 * ShowSuitFairArena checks against a hero's fair-arena furniture at max level. Both build a fresh
 * candidate list and hand it to ShowInfo. ShowInfo uses up candidates as it matches set pieces,
 * tallies matches by set quality, and uses those tallies to pick which bonus to show, possibly one
 * from a higher-quality set in the same group. Awake must run first to bind the label arrays.
 */
using hot;
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.FairArena;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.App.Cache;

namespace Dalnoro.Module
{
    public class SuitGroup
    {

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
        /// <summary>
        /// suitNameLabels holds the six piece labels and _suitAttrLabels the three bonus labels;
        /// ShowInfo indexes both, so set pieces beyond six and bonuses beyond three are not shown.
        /// </summary>
        public UILabel[] suitNameLabels;
        public UILabel[] _suitAttrLabels;
        /// <summary>
        /// Pieces of the current set; each Show call clears it, and ShowInfo refills it through
        /// GetSuitItemDefs.
        /// </summary>
        private List<HomeworldFurnitureDefintion> suitItems 
            = new List<HomeworldFurnitureDefintion>();

        /// <summary>
        /// activeColor marks present pieces and reached bonuses; inactiveColor marks missing
        /// pieces, unreached bonuses and placeholders.
        /// </summary>
        public static Color activeColor = new Color(0.15f, 0.75f, 0.15f);
        public static Color inactiveColor = new Color(0.36f, 0.21f, 0.07f);


        /// <summary>
        /// Binds the labels by fixed child paths under transform; a missing child makes
        /// GetComponent throw on the null Find result.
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

            _suitAttrLabels = new UILabel[3];
            _suitAttrLabels[0] = _suitAttr1Label;
            _suitAttrLabels[1] = _suitAttr2Label;
            _suitAttrLabels[2] = _suitAttr3Label;
        }

        /// <summary>
        /// Adds count to the entry for quality, creating the entry when absent; ShowInfo uses it to
        /// tally matched pieces per set quality.
        /// </summary>
        public void AddQuilityCount(Dictionary<uint, int> quilityCountDic, uint quality, int count)
        {
            if (quilityCountDic.ContainsKey(quality))
            {
                quilityCountDic[quality] += count;
            }
            else
            {
                quilityCountDic[quality] = count;

            }
        }

        /// <summary>
        /// Each fair-arena furniture becomes a fresh info with only id and level set, with level
        /// taken from the def's maxLevel, so every piece is checked as fully upgraded. itemInfo is
        /// the piece being viewed.
        /// </summary>
        public void ShowSuitFairArena(uint unitId, HomeworldFurnitureInfo itemInfo)
        {
            var rIDs = FairArenaManager.GetFairFurniture(FairArenaManager.GetHeroInfoByUnitId(unitId));
            this.suitItems.Clear();
            HomeworldFurnitureDefintion _curCellInfo = HomeworldDefined.GetInstance().GetFurnitureDef(itemInfo.id);

            List<HomeworldFurnitureInfo> checkInfos = new List<HomeworldFurnitureInfo>();
            for (int i = 0; i < rIDs.Count; i++)
            {
                var furniture = new HomeworldFurnitureInfo();
                furniture.id = rIDs[i].id;
                furniture.level = (uint)rIDs[i].Def.maxLevel;
                checkInfos.Add(furniture);
            }

            ShowInfo(itemInfo, _curCellInfo, checkInfos);
        }

        /// <summary>
        /// Matches each set piece against checkInfos in order and removes every candidate it uses,
        /// so one placed piece fills at most one slot. count is the number of filled slots of any
        /// quality, while quilitygroupDic splits them by the quality of the set each matching piece
        /// belongs to.
        /// </summary>
        private void ShowInfo(HomeworldFurnitureInfo itemInfo, HomeworldFurnitureDefintion curDef, List<HomeworldFurnitureInfo> checkInfos)
        {
            // suit 0 means the piece belongs to no set, and the else branch fills every label with
            // the placeholder text.
            if (curDef.suit != 0)
            {
                HomeworldDefined.GetInstance().GetSuitItemDefs(curDef.suit, suitItems);

                var suitDef = HomeworldDefined.GetInstance().GetSuitDef(curDef.suit);
                _suitNameLabel.text = suitDef.name;

                int count = 0;

                Dictionary<uint, int> quilitygroupDic = new Dictionary<uint, int>();

                for (int i = 0; i < suitItems.Count; ++i)
                {
                    if (suitNameLabels.Length > i)
                    {
                        suitNameLabels[i].gameObject.SetActive(true);

                        suitNameLabels[i].text = suitItems[i].name;

                        int index = -1;

                        // The viewed piece always fills its own slot; 100 is only a found marker,
                        // not a list position.
                        if (suitItems[i].id == itemInfo.id)
                        {
                            index = 100;
                        }
                        else
                        {
                            index = checkInfos.FindIndex(p => p.id == suitItems[i].id);
                        }


                        if (index != -1)
                        {
                            // The bounds check keeps the marker 100 from being used as a position
                            // in a shorter list.
                            if (index < checkInfos.Count)
                                checkInfos.RemoveAt(index);

                            // A direct match counts toward this set's own quality.
                            AddQuilityCount(quilitygroupDic, suitDef.quality, 1);

                            count++;
                        }
                        else
                        {

                            // Without a direct match, a candidate of the same furniture type may
                            // stand in when its set shares this set's nonzero suitGroup and has
                            // equal or higher quality. Example: a quality 3 chair from a sibling
                            // set fills the chair slot of a quality 2 set and is counted under
                            // quality 3.
                            var sameTypeIndex = checkInfos.FindIndex(p =>
                            {
                                if (p.Def.type != suitItems[i].type)
                                    return false;
                                var sd = HomeworldDefined.GetInstance().GetSuitDef(p.Def.suit);
                                return sd != null
                                    && sd.suitGroup != 0
                                    && sd.suitGroup == suitDef.suitGroup
                                    && sd.quality >= suitDef.quality;
                            });
                            if (sameTypeIndex != -1)
                            {
                                var sameTypeDef = checkInfos[sameTypeIndex].Def;
                                var sameTypeSuitDef = HomeworldDefined.GetInstance().GetSuitDef(sameTypeDef.suit);
                                if (sameTypeSuitDef != null
                                    && sameTypeSuitDef.suitGroup != 0
                                    && sameTypeSuitDef.suitGroup == suitDef.suitGroup
                                    && sameTypeSuitDef.quality >= suitDef.quality
                                    )
                                {
                                    index = sameTypeIndex;
                                    checkInfos.RemoveAt(sameTypeIndex);

                                    AddQuilityCount(quilitygroupDic, sameTypeSuitDef.quality, 1);
                                    count++;
                                    suitNameLabels[i].text = sameTypeDef.name;
                                }
                            }
                        }

                        suitNameLabels[i].color = ((index == -1) ? inactiveColor : activeColor);
                    }
                }


                // Slots beyond the set's piece count are hidden.
                for (int i = suitItems.Count; i < suitNameLabels.Length; ++i)
                {
                    suitNameLabels[i].gameObject.SetActive(false);
                }

                // A set whose group definition is found can show a bonus from a higher-quality
                // sibling set; otherwise ShowSuitEffet shows this set's own bonuses against the
                // plain count.
                var groupDef = HomeworldDefined.GetInstance().GetSuitGroupDef(suitDef.suitGroup);
                if (groupDef != null)
                {
                    for (int i = 0; i < _suitAttrLabels.Length; ++i)
                    {
                        if (i < suitDef.effects.Count)
                        {
                            int pieceCount = 0;
                            HomeworldFurnitureSuitEffectDefintion effectDef = suitDef.effects[i];

                            HomeworldFurnitureSuitEffectDefintion tempEffectDef = null;
                            HomeworldFurnitureSuitDefintion tempSuitDef = null;

                            // Walks the group's sets from the end towards lower quality, adding up
                            // the pieces counted at each quality. It stops at the first set whose
                            // bonus for the same piece count is reached, or at a set below this
                            // set's quality. This assumes groupDef.defs is sorted by rising
                            // quality. Example: the bonus needs 4 pieces, 1 piece is counted at
                            // quality 3 and 3 at quality 2, and this set is quality 2. Quality 3
                            // gives pieceCount 1, which falls short; quality 2 gives pieceCount 4, so the
                            // quality 2 bonus is shown.
                            for (int j = groupDef.defs.Count - 1; j >= 0; j--)
                            {
                                if (groupDef.defs[j].quality < suitDef.quality)
                                {
                                    break;
                                }

                                // tempEffectDef is the bonus in set j that needs the same piece
                                // count as this set's bonus i.
                                tempEffectDef = groupDef.defs[j].effects.Find(p => p.suitNum == effectDef.suitNum);

                                int targetCount = 0;
                                // A quality with no counted pieces adds nothing to pieceCount.
                                if (quilitygroupDic.TryGetValue(groupDef.defs[j].quality, out targetCount))
                                {
                                    pieceCount += targetCount;
                                }

                                if (tempEffectDef != null && tempEffectDef.suitNum <= pieceCount)
                                {
                                    tempSuitDef = groupDef.defs[j];
                                    break;
                                }
                                // Clearing here means a loop that runs out or breaks on quality
                                // leaves tempEffectDef null.
                                tempEffectDef = null;
                            }

                            // A found tempEffectDef has the same suitNum as bonus i and no more
                            // than pieceCount, so the name and text come from tempSuitDef and the
                            // colour test here gives activeColor.
                            if (tempEffectDef != null)
                            {
                                _suitAttrLabels[i].gameObject.SetActive(true);

                                UILabel suitAttrNameLabel = _suitAttrLabels[i].transform.Find("Label").GetComponent<UILabel>();
                                suitAttrNameLabel.text = $"{tempSuitDef.name}({suitDef.effects[i].suitNum})";

                                suitAttrNameLabel.color = ((suitDef.effects[i].suitNum > pieceCount) ? inactiveColor : activeColor);

                                _suitAttrLabels[i].text = HomeworldDefined.GetInstance().GetSuitEffectAttrShow(tempEffectDef);

                                _suitAttrLabels[i].color = ((suitDef.effects[i].suitNum > pieceCount) ? inactiveColor : activeColor);
                            }
                            else
                            {
                                // No set reached the count, so this set's own bonus is shown and
                                // coloured by count, the total of filled slots of any quality.
                                _suitAttrLabels[i].gameObject.SetActive(true);

                                UILabel suitAttrNameLabel = _suitAttrLabels[i].transform.Find("Label").GetComponent<UILabel>();
                                suitAttrNameLabel.text = $"{suitDef.name}({suitDef.effects[i].suitNum})";

                                suitAttrNameLabel.color = ((suitDef.effects[i].suitNum > count) ? inactiveColor : activeColor);

                                _suitAttrLabels[i].text = HomeworldDefined.GetInstance().GetSuitAttrShow(suitDef, i);

                                _suitAttrLabels[i].color = ((suitDef.effects[i].suitNum > count) ? inactiveColor : activeColor);
                            }
                        }
                        else
                        {
                            _suitAttrLabels[i].gameObject.SetActive(false);
                        }

                    }
                }
                else
                {
                    ShowSuitEffet(suitDef, count);
                }
            }
            else
            {
                // The placeholder text goes on every piece and bonus label in inactiveColor, and
                // the bonus labels are kept visible.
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

                    var label = _suitAttrLabels[i].transform.Find("Label").GetComponent<UILabel>();
                    label.text = "无";
                    label.color = inactiveColor;
                }
            }
        }

        public void ShowSuit(HomeworldRoomInfo roomInfo, HomeworldFurnitureInfo itemInfo)
        {
            // checkInfos is a new list over the room's furniture, so ShowInfo's removals leave
            // roomInfo.Furniture itself unchanged.
            this.suitItems.Clear();
            HomeworldFurnitureDefintion _curCellInfo = HomeworldDefined.GetInstance().GetFurnitureDef(itemInfo.id);

            List<HomeworldFurnitureInfo> checkInfos = new List<HomeworldFurnitureInfo>();

            checkInfos.AddRange(roomInfo.Furniture);

            ShowInfo(itemInfo, _curCellInfo, checkInfos);
        }

        /// <summary>
        /// Shows this set's own bonuses without any group lookup; bonus i turns active once count
        /// reaches its suitNum. Example: with count 3, bonuses needing 2 and 3 pieces are active
        /// and one needing 4 is not. Bonus labels past the set's effect count are hidden.
        /// </summary>
        private void ShowSuitEffet(HomeworldFurnitureSuitDefintion suitDef, int count)
        {
            for (int i = 0; i < _suitAttrLabels.Length; ++i)
            {
                if (i < suitDef.effects.Count)
                {
                    _suitAttrLabels[i].gameObject.SetActive(true);

                    UILabel suitAttrNameLabel = _suitAttrLabels[i].transform.Find("Label").GetComponent<UILabel>();
                    suitAttrNameLabel.text = $"{suitDef.name}({suitDef.effects[i].suitNum})";

                    suitAttrNameLabel.color = ((suitDef.effects[i].suitNum > count) ? inactiveColor : activeColor);

                    _suitAttrLabels[i].text = HomeworldDefined.GetInstance().GetSuitAttrShow(suitDef, i);

                    _suitAttrLabels[i].color = ((suitDef.effects[i].suitNum > count) ? inactiveColor : activeColor);
                }
                else
                {
                    _suitAttrLabels[i].gameObject.SetActive(false);
                }

            }
        }
    }
}
