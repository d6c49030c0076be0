/*
 * Shows the inscription enhance attributes of one equipment as rows in a scroll view. Awake wraps
 * each existing child of the grid in a HotfixItem running EquipSwitchArtifactEnhanceGroupItem,
 * which fixes the number of rows. Init fills the rows in the order that GetAllAttr's dictionary
 * yields them and hides the rest. It shows the empty label when there is no inscription info or no
 * attribute.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    public class EquipSwitchArtifactEnhanceGroup : Hotfix.IGameHotFixItemInterface
    {
        private UILabel _desLabel;
        private UILabel _noLabel;

        private EquipInfo _equipInfo;

        UIScrollView _sv;
        UIGrid _grid;

        private List<EquipSwitchArtifactEnhanceGroupItem> _itemList = new List<EquipSwitchArtifactEnhanceGroupItem>();

        public override void Awake()
        {
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _noLabel = transform.Find("NoLabel").GetComponent<UILabel>();
            _sv = transform.Find("InfoGroup/SVGroup").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();

            for (int i = 0; i < _grid.transform.childCount; i++)
            {
                // Rows come only from children already under the grid; none are created later.
                var item = _grid.transform.GetChild(i).AddComponent<HotfixItem>().InitWithHotfixName(typeof(EquipSwitchArtifactEnhanceGroupItem).Name).panel as EquipSwitchArtifactEnhanceGroupItem;
                _itemList.Add(item);
            }
        }

        public void Init(EquipInfo equipInfo)
        {
            _equipInfo = equipInfo;
            var info = Hotfix.HotEquipInfoUtil.GetEquipInscriptionInfo(_equipInfo);
            if (info == null)
            {
                _noLabel.gameObject.SetActive(true);
                NGUITools.SetActiveChildren(_grid.gameObject, false);
            }
            else
            {
                var dict = info.GetAllAttr();
                if (dict.Count == 0)
                {
                    _noLabel.gameObject.SetActive(true);
                    NGUITools.SetActiveChildren(_grid.gameObject, false);
                }
                else
                {
                    _noLabel.gameObject.SetActive(false);
                    int rowIndex = 0;
                    foreach (var item in dict)
                    {
                        // Attributes beyond the row count are skipped: with 3 rows and 5
                        // attributes, only the first 3 appear.
                        if (rowIndex < _itemList.Count)
                        {
                            var panel = _itemList[rowIndex];
                            panel.gameObject.SetActive(true);
                            panel.Init(item.Key, item.Value);
                            rowIndex += 1;
                        }
                    }

                    // Hides rows left over from a previous equipment; with 3 rows and 2
                    // attributes, row 2 is hidden.
                    for (int i = rowIndex; i < _itemList.Count; i++)
                    {
                        _itemList[i].gameObject.SetActive(false);
                    }

                }
            }

            // Runs on every path so the grid lays out again and the view scrolls back to the start
            // after the rows change.
            _grid.Reposition();
            _sv.ResetPosition();

            _desLabel.text = TextDefined.GetInstance().GetText("ArtifactEnhanceAttr");
        }

        public override void OnDestory()
        {
            
        }

        public override void OnDisable()
        {
            
        }

        public override void OnEnable()
        {
            
        }

        public override void Start()
        {
            
        }
    }
}
