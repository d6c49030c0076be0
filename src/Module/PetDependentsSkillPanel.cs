/*
 * Lists the skills a dependent slot can choose from and lets the player pick one, then sends that
 * choice. Init reads a PetNewDependentsInfo, looks up the main pet and builds or reuses skill
 * items under the grid, marking the one at the stored skillPos. Clicking an item moves the local
 * selection. The change button sends a request only when the selection differs from the stored
 * one, and the panel hides itself when the selection event arrives. Items are pooled in _skillList
 * and hidden, not destroyed, when fewer are needed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class PetDependentsSkillPanel : Dalnoro.Hotfix.IGameHotFixPanelInterface
    {
		
		private UnityEngine.GameObject PetDependentsSkillItem;
        private UnityEngine.GameObject _changeButton;
        private UIGrid _grid;

        private PetNewDependentsInfo _info;
        private PetNewInfo _petNewInfo;

        /// <summary>
        /// The skill position the player has picked so far, numbered from 1 like the item
        /// positions. It starts at the stored skillPos, and OnChangeClick compares it against that
        /// value.
        /// </summary>
        private int _selecPos;

        private PrefabMount _prefabMount;

        public override void Awake()
        {
            _prefabMount = transform.GetComponent<PrefabMount>();

            this.PetDependentsSkillItem = _prefabMount.GetGameObject("PetDependentsSkillItem");
            _changeButton = transform.Find("ChangeButton").gameObject;
            _grid = transform.Find("Grid").GetComponent<UIGrid>();
        }

        public override void Init(System.Object obj = null, bool isResume = false)
        {
            _info = obj as PetNewDependentsInfo;

            var index = 0;
            _petNewInfo = PetNewManager.GetPetInfoByUid(_info.mainId);
            _selecPos = _info.skillPos;
            // Slots at position 0 or 1 get no skill list and the panel hides. Because index stays
            // 0, the loop after this branch still hides every pooled item.
            if (_info.pos <= 1)
            {
                UIManager.HideModule("PetDependentsSkillPanel");
            }
            else
            {
                var skills = Dalnoro.Hotfix.HotNewPetAdwanceDefintion.AdvanceSkill(_petNewInfo.petAdvanceDef, (byte)_info.info.quality);
                if (skills != null)
                {
                    // The list starts at pos - 1. For pos 3 and a skills array of 5 entries, the
                    // items show skills[2] to skills[4] with positions 3, 4 and 5, so an item's
                    // position is its array index + 1.
                    for (int i = (int)_info.pos - 1; i < skills.Length; i++)
                    {
                        PetDependentsSkillItem item = null;
                        if (index < _skillList.Count)
                        {
                            item = _skillList[index];
                            item.gameObject.SetActive(true);
                        }
                        else
                        {
                            // New items are built from the mounted template. The HotfixItem is set
                            // up with the item class name only if its panel is still null. The
                            // click handler is removed before it is added so this path attaches it
                            // once.
                            var hostfixItem = NGUITools.AddChild(_grid.gameObject, this.PetDependentsSkillItem).GetComponent<HotfixItem>();
                            if (hostfixItem.panel == null)
                            {
                                hostfixItem.InitWithHotfixName(typeof(PetDependentsSkillItem).Name);
                            }
                            item = hostfixItem.panel as PetDependentsSkillItem;
                            _skillList.Add(item);
                            UIEventListener.Get(item.gameObject).onClick -= OnItemClick;
                            UIEventListener.Get(item.gameObject).onClick += OnItemClick;
                        }

                        item.Init(skills[i],i + 1);
                        item.SetSelect(_selecPos);

                        index++;
                    }
                }


            }

            // Pooled items past the last filled index are hidden, so leftovers from a longer
            // earlier list do not show.
            for (int i = index; i < _skillList.Count; i++)
            {
                _skillList[i].gameObject.SetActive(false);
            }
            _grid.Reposition();
        }

        public override void OnClose(UnityEngine.GameObject button = null)
        {}

        public override void OnDestory()
        {}

        /// <summary>
        /// Removes the handlers attached in OnEnable, so the disabled panel reacts neither to
        /// clicks nor to the selection event.
        /// </summary>
        public override void OnDisable()
        {
            UIEventListener.Get(_changeButton).onClick -= OnChangeClick;
            for (int i = 0; i < _skillList.Count; i++)
            {
                UIEventListener.Get(_skillList[i].gameObject).onClick -= OnItemClick;
            }
            PetNewManager.OnSelectSkillDependents -= OnSelectSkillDependents;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_changeButton).onClick += OnChangeClick;
            for (int i = 0; i < _skillList.Count; i++)
            {
                UIEventListener.Get(_skillList[i].gameObject).onClick += OnItemClick;
            }

            PetNewManager.OnSelectSkillDependents += OnSelectSkillDependents;
        }

        private void OnSelectSkillDependents(uint arg1, uint arg2)
        {
            UIManager.HideModule("PetDependentsSkillPanel");
        }

        private void OnItemClick(GameObject go)
        {
            var item = go.GetComponent<HotfixItem>();
            if (item != null && item.panel is PetDependentsSkillItem)
            {
                var skillItem = item.panel as PetDependentsSkillItem;
                // Clicking the item that is already selected does nothing. Otherwise every pooled
                // item, hidden ones included, updates its marker.
                if (skillItem.skillPos != _selecPos)
                {
                    _selecPos = skillItem.skillPos;
                    for (int i = 0; i < _skillList.Count; i++)
                    {
                        _skillList[i].SetSelect(_selecPos);
                    }
                }
            }
        }

        private void OnChangeClick(GameObject go)
        {
            // Sends the slot position and the chosen skill position. If nothing changed, the panel
            // just closes.
            if (_selecPos != _info.skillPos)
            {
                PetNewManager.ReqSelectSkillDependents(_petNewInfo,_info.pos,_selecPos);
            }
            else
            {
                UIManager.HideModule("PetDependentsSkillPanel");
            }
        }
        
        public override void Start()
        {}

        private List<PetDependentsSkillItem> _skillList = new List<PetDependentsSkillItem>();
    }
}
