/*
 * Shows a tooltip for one pet: its name, level, icon, attributes with bonuses from its dependents,
 * and its skill icons. Awake caches the labels and skill slots once. Init turns its argument into
 * a PetNewInfo, and RefreshUI then fills the icon and labels and calls RefreshAttr and
 * RefreshSkill, both of which read the shared _info. A bare pet id or definition yields a preview
 * at level 1, advance 1, and any unrecognised argument closes the tip. The pooled icon is taken
 * lazily in RefreshUI and handed back in OnDisable.
 */
using System;
using System.Collections.Generic;
using Qingame.Collections;
using Dalnoro;
using Dalnoro.App;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Module;
using UnityEngine;

namespace Dalnoro.Module
{
    public class NewPetTipsSkin : IGameHotFixTipsSkinInterface
    {
        public override void Awake()
        {
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _levelLabel = transform.Find("LevelLabel").GetComponent<UILabel>();
            // Each child of AttrGrid is a value label with a child named Label that holds the
            // attribute name. This keeps _attrValueLabel and _attrLabel index-aligned, and
            // deactivating a value label also hides its name.
            var attrTrans = transform.Find("Drow/Attr/AttrGrid");
            for (int i = 0; i < attrTrans.childCount; i++)
            {
                var label = attrTrans.GetChild(i).GetComponent<UILabel>();
                _attrValueLabel.Add(label);
                _attrLabel.Add(label.transform.Find("Label").GetComponent<UILabel>());
            }

            var skillTrans = transform.Find("Skill");
            // Slots are looked up as Icon0, Icon1 and so on, one per child of Skill, so the
            // children must carry exactly those names.
            for (int i = 0; i < skillTrans.childCount; i++)
            {
                _skillList.Add(skillTrans.Find("Icon" + i).AddComponent<HeroSkillItemShow>());
            }
        }
        
        public override void Init(object obj = null, bool isResume = false)
        {
            // Cleared first so that a pet from a previous opening is not shown when the argument
            // is not recognised.
            _info = null;
            if (obj is uint)
            {
                // A bare id or definition carries no owned state, so a preview at level 1, advance
                // 1 is built. An id with no definition leaves _info null, and the tip closes.
                var petId = (uint)obj;
                var petDef = PetUpgradeDefined.GetInstance().GetPetDefinitionById(petId);
                if (petDef != null)
                {
                    _info = new PetNewInfo();
                    _info.petId = petDef.id;
                    _info.level = 1;
                    _info.advance = 1;
                }
            }
            else if (obj is NewPetDefinition)
            {
                var petDef = obj as NewPetDefinition;
                if (petDef != null)
                {
                    _info = new PetNewInfo();
                    _info.petId = petDef.id;
                    _info.level = 1;
                    _info.advance = 1;
                }
            }
            else if (obj is PetNewInfo)
            {
                _info = obj as PetNewInfo;
            }


            if (_info != null)
            {
                RefreshUI();
            }
            else
            {
                // Reached for a null argument as well, since none of the type checks above match
                // null.
                TipsManager.HideTips(HotfixUITipsSkinType.NewPetTipsSkin);
            }
        }

        private void RefreshUI()
        {
            // The pooled icon is taken only on the first refresh after enable. OnDisable returns
            // it and clears the field, so the next opening takes a new one.
            if (_icon == null)
            {
                _icon = GameObjectPoolManager.iconCache.AddComponent(transform.Find("Icon").gameObject);
            }

            _nameLabel.text = _info.definition.name;
            _levelLabel.text = string.Format("Lv.{0}", _info.level);
            
            
            HotCommonIcon.Init(_icon, _info, false);

            RefreshAttr();
            RefreshSkill();
        }
        
        private void RefreshAttr()
        {
            if (_info == null)
            {
                return;
            }
            
            // Base attributes come from the pet itself, while dependents' contributions are summed
            // per attribute key into a separate table. For example, two dependents giving 30 and
            // 20 of one attribute produce a single entry of 50.
            var attrsTable = NewPetCalculateUtil.GetPetAttr(_info, false, true);
            var dependentsAttrTable = new DoubleTable();
            for (int i = 0; i < _info.dependents.Count; i++)
            {
                var table = NewPetCalculateUtil.GetDependentsAttr(_info.dependents[i]);
                foreach (var item in table.source)
                {
                    dependentsAttrTable.AddValue(item.Key, item.Value);
                }
            }

            int index = 0;
            foreach (var item in attrsTable.source)
            {
                // Attributes beyond the number of label slots are dropped. Keys with no attribute
                // definition are skipped without using a slot.
                if (index >= _attrValueLabel.Count)
                {
                    break;
                }
                
                var key = item.Key;
                var value = item.Value;
                var def = AttributeDefined.GetInstance().GetAttributeDefinition(key);
                if (def != null)
                {
                    _attrValueLabel[index].gameObject.SetActive(true);
                    _attrLabel[index].text = def.typeName;

                    var addValue = dependentsAttrTable.GetValue(key);
                    // Zeroing the key marks its bonus as already shown, so the second loop lists
                    // only attributes that come from dependents alone.
                    dependentsAttrTable.SetValue(key, 0);
                    // A base of 100 with a bonus of 50 shows as 100(+50), with both numbers
                    // formatted by GetShowValue.
                    if (addValue > 0)
                    {
                        var addStr = string.Format("(+{0})", AttributeDefined.GetInstance().GetShowValue(def, addValue));
                        _attrValueLabel[index].text = AttributeDefined.GetInstance().GetShowValue(def, value) + addStr;
                    }
                    else
                    {
                        _attrValueLabel[index].text = AttributeDefined.GetInstance().GetShowValue(def, value);
                    }
                    index++;
                }
            }

            // Attributes that only dependents provide show with a zero base, as 0(+x). Keys zeroed
            // above fail the value check here.
            foreach (var item in dependentsAttrTable.source)
            {
                if (index >= _attrValueLabel.Count)
                {
                    break;
                }

                var key = item.Key;
                var value = item.Value;
                if (value > 0)
                {
                    var def = AttributeDefined.GetInstance().GetAttributeDefinition(key);
                    if (def != null)
                    {
                        _attrLabel[index].text = def.typeName;
                        _attrValueLabel[index].gameObject.SetActive(true);
                        var valueText = string.Format("0(+{0})", AttributeDefined.GetInstance().GetShowValue(def, value));
                        _attrValueLabel[index].text = valueText;
                        index++;
                    }
                } 
            }

            // Slots left over from a previous, longer list are hidden.
            for (int i = index; i < _attrValueLabel.Count; i++)
            {
                _attrValueLabel[i].gameObject.SetActive(false);
            }
        }
        
        private void RefreshSkill()
        {
            // All slots are hidden first, then filled from the first slot with valid skills only,
            // so null or id 0 entries leave no gap. The list position i, not the slot index, is
            // passed to each item.
            for (int i = 0; i < _skillList.Count; i++)
            {
                _skillList[i].gameObject.SetActive(false);
            }
            
            if (_info == null)
            {
                return;
            }

            if (_info.skillListInfo != null && _info.skillListInfo.Count > 0)
            {
                var index = 0;
                for (int i = 0; i < _info.skillListInfo.Count; i++)
                {
                    var skillInfo = _info.skillListInfo[i];
                    if(skillInfo == null || skillInfo.def == null || skillInfo.def.id == 0)
                        continue;
                    
                    var item = _skillList[index];
                    item.gameObject.SetActive(true);
                    // Skill positions are 1-based, so list entry 0 checks position 1. If a
                    // dependent upgrades that position, the upgraded skill is shown with a green
                    // level label. Otherwise the pet's own skill is shown with a white label,
                    // which resets any colour a reused slot may still hold.
                    var updateSkillId = IsAddSkill(i + 1);    
                    if (updateSkillId != 0)
                    {
                        var def = SkillDefined.GetInstance().GetSkillDefinition(updateSkillId, 0);
                        item.Init(def, !skillInfo.isLock, i, 0, 99999);
                        var levelTransform = item.transform.Find("LevelLabel");
                        if (levelTransform != null)
                        {
                            var levelLabel = levelTransform.GetComponent<UILabel>();
                            if (levelLabel != null)
                            {
                                levelLabel.color = UnityEngine.Color.green;
                            }
                        }
                    }
                    else
                    {
                        item.Init(skillInfo.def, !skillInfo.isLock, i, 0, 99999);
                        var levelTransform = item.transform.Find("LevelLabel");
                        if (levelTransform != null)
                        {
                            var levelLabel = levelTransform.GetComponent<UILabel>();
                            if (levelLabel != null)
                            {
                                levelLabel.color = UnityEngine.Color.white;
                            }
                        }
                    }

                    index++;
                }
            }
        }
        
        /// <summary>
        /// Returns the skill id of the first dependent that has a non-zero uid, has isSkillUp set
        /// and targets skillPos. Returns 0 when none does, and callers treat 0 as no upgrade.
        /// </summary>
        private uint IsAddSkill(int skillPos)
        {
            for (int i = 0; i < _info.dependents.Count; i++)
            {
                var dependent = _info.dependents[i];
                if (dependent.uid != 0 && dependent.isSkillUp && dependent.skillPos == skillPos)
                {
                    return dependent.skillId;
                }
            }

            return 0;
        }
        
        public override void OnClose(UnityEngine.GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Returning the icon here is what makes RefreshUI take a fresh one on the next
            // opening.
            if (_icon != null)
            {
                GameObjectPoolManager.ManualDropToCache(_icon, true);
                _icon = null;
            }
        }

        public override void OnEnable()
        {
        }
        
        public override void Start()
        {
            
        }

        public override UnityEngine.Vector3 SetTargetPos()
        {
            // Pins the tip to its parent's origin and reports zero as the target position.
            transform.localPosition = UnityEngine.Vector3.zero;
            return UnityEngine.Vector3.zero;
        }
        
        private CommonIcon _icon;
        private UILabel _nameLabel;
        private UILabel _levelLabel;
        private PetNewInfo _info;

        private List<UILabel> _attrLabel = new List<UILabel>();
        private List<UILabel> _attrValueLabel = new List<UILabel>();

        private List<HeroSkillItemShow> _skillList = new List<HeroSkillItemShow>();
    }
}
