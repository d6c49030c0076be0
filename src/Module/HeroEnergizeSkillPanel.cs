/*
 * Shows a picker of the energize skills unlocked at a hero's next rank and returns the chosen slot
 * through an alert callback. Awake binds one HeroEnergizeSkillSelectItem to each grid child and
 * numbers it by child position. Init reads the hero and the preferred slot from the AlertInfo
 * payload, fills those items from the next rank's skill ids and picks an initial selection. Clicks
 * move the highlight, and OK passes the selected item's index to OnConfirm before hiding the
 * module. OnEnable subscribes the click handlers on the item list that Awake fills, and OnDisable
 * removes them.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.UI;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.App.Property;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    public class HeroEnergizeSkillPanel : IGameHotFixPanelInterface
    {
        private UIScrollView _sv;
        private UIGrid _grid;
        private List<HeroEnergizeSkillSelectItem> _itemList = new List<HeroEnergizeSkillSelectItem>();

        private HeroInfo _heroInfo;
        private HeroRankUpDefinition _nextRankDef;

        private UILabel _nameLabel;
        private UILabel _introLabel;

        private GameObject _okButton;
        private GameObject _cancelButton;

        private HeroEnergizeSkillSelectItem _selectItem;
        private AlertInfo _alertInfo;
        private int _index;

        public override void Awake()
        {
            _sv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            for (int i = 0; i < _grid.transform.childCount; i++)
            {
                // The HotfixItem may already carry a panel, so InitWithHotfixName runs only when
                // none is attached; either way the panel is then cast to the selection item type.
                var item = _grid.transform.GetChild(i).AddComponent<HotfixItem>();
                if(item.panel == null)
                {
                    item.InitWithHotfixName(typeof(HeroEnergizeSkillSelectItem).Name);
                }
                var select = item.panel as HeroEnergizeSkillSelectItem;
                // The child position becomes the item's index, which OnOkClick later reports, so
                // grid child order defines the slot numbers.
                select.index = i;
                _itemList.Add(select);
            }

            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _introLabel = transform.Find("IntroLabel").GetComponent<UILabel>();

            _okButton = transform.Find("OkButton").gameObject;
            _cancelButton = transform.Find("CancelButton").gameObject;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            _alertInfo = obj as AlertInfo;
            if (_alertInfo != null)
            {
                // extraData is read as an object array holding the HeroInfo at position 0 and the
                // preferred slot as a boxed int at position 1.
                var alertData = _alertInfo.extraData as object[];
                _heroInfo = alertData[0] as HeroInfo;
                _index = (int)alertData[1];

                // Skills come from the definition of the rank one above the hero's current rank,
                // narrowed to a byte for the lookup.
                _nextRankDef = HeroUpgradeDefined.GetInstance().GetRankUpDef(_heroInfo.unitId, (byte)(_heroInfo.rank+1));
                // Selection and labels are cleared first, so a reopened panel shows nothing stale
                // when the next rank has no skills.
                _selectItem = null;
                _nameLabel.text = string.Empty;
                _introLabel.text = string.Empty;
                if(_nextRankDef != null)
                {
                    var energizeSkills = _nextRankDef.energizeSkills;
                    if(energizeSkills != null)
                    {
                        for (int i = 0; i < energizeSkills.Length; i++)
                        {
                            uint skillId = energizeSkills[i];
                            if(i < _itemList.Count)
                            {
                                var item = _itemList[i];
                                item.gameObject.SetActive(true);
                                item.Init(SkillDefined.GetInstance().GetSkillDefinition(skillId, 0));
                                // The first visible item is the default, and a later item replaces
                                // it only when its position equals _index. With three skills and
                                // _index 2 the choice goes from item 0 to item 2, while _index 5
                                // leaves item 0. Skills beyond the item count are dropped.
                                if(_selectItem == null || _index== i)
                                {
                                    _selectItem = item;
                                }
                            }
                        }
                        // Slots past the skill count are hidden so that items filled for an
                        // earlier hero do not show.
                        for (int i = energizeSkills.Length; i < _itemList.Count; i++)
                        {
                            _itemList[i].gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        NGUITools.SetActiveChildren(_grid.gameObject, false);
                    }
                }
                else
                {
                    NGUITools.SetActiveChildren(_grid.gameObject, false);
                }
                // Repositioning after the visibility changes packs the active items, and the
                // scroll view is reset to its start.
                _grid.Reposition();
                _sv.ResetPosition();
                RefreshSelect();
            }
        }

        /// <summary>
        /// Each item's Init calls Select(false), so this only has to turn the chosen item on and
        /// copy its skill name and description into the labels.
        /// </summary>
        private void RefreshSelect()
        {
            if(_selectItem != null)
            {
                _selectItem.Select(true);
                _nameLabel.text = _selectItem.skillDef.name;
                _introLabel.text = _selectItem.skillDef.des;
            }
        }

        /// <summary>
        /// Clicking the already selected item does nothing; otherwise the old highlight is turned
        /// off before the new one is shown.
        /// </summary>
        private void OnItemClick(GameObject go)
        {
            var item = go.GetComponent<HotfixItem>();
            if(item != null && item.panel is HeroEnergizeSkillSelectItem)
            {
                var select = item.panel as HeroEnergizeSkillSelectItem;
                if(select != _selectItem)
                {
                    if(_selectItem != null)
                    {
                        _selectItem.Select(false);
                    }
                    _selectItem = select;
                    RefreshSelect();
                }
            }
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            // Mirrors OnEnable, so repeated enable and disable cycles do not stack duplicate
            // handlers.
            for (int i = 0; i < _itemList.Count; i++)
            {
                UIEventListener.Get(_itemList[i].gameObject).onClick -= OnItemClick;
            }
            UIEventListener.Get(_okButton).onClick -= OnOkClick;
            UIEventListener.Get(_cancelButton).onClick -= OnCancelClick;
        }

        public override void OnEnable()
        {
            for (int i = 0; i < _itemList.Count; i++)
            {
                UIEventListener.Get(_itemList[i].gameObject).onClick += OnItemClick;
            }
            UIEventListener.Get(_okButton).onClick += OnOkClick;
            UIEventListener.Get(_cancelButton).onClick += OnCancelClick;
        }

        private void OnCancelClick(GameObject go)
        {
            UIManager.HideModule(HotfixUIModuleName.HeroEnergizeSkillPanel, true);
        }

        private void OnOkClick(GameObject go)
        {
            if (_alertInfo != null && _alertInfo.OnConfirm != null && _selectItem != null)
            {
                // _selectItem is null when the next rank has no skills, so the callback runs
                // only when a slot is chosen.
                _alertInfo.OnConfirm(_selectItem.index);
            }
            UIManager.HideModule(HotfixUIModuleName.HeroEnergizeSkillPanel, true);
        }

        public override void Start()
        {
        }
    }
}
