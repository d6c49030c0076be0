/*
 * Shows one dependent slot of a main pet: the dependent's icon and rarity, the slot level, the
 * base and extra add ratios, its attributes at full value and scaled by the ratio, and the slot's
 * skill. Init takes a PetNewDependentsInfo, finds the main pet by mainId and calls RefreshInfo,
 * which also refreshes the skill and shows the upgrade button only while a next level exists. The
 * buttons open the upgrade, skill and pet-select panels or send wear and remove requests through
 * PetNewManager, whose events then refresh or close this panel. OnEnable and OnDisable attach and
 * detach every handler in pairs, and OnDisable also returns the pooled icon.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    /// <summary>
    /// 灵宠信息
    /// </summary>
    public class PetDependentsPanel : IGameHotFixPanelInterface
    {

        /// <summary>
        /// Two parallel label sets built from the children AttrLabel{i}: Attr rows show the
        /// dependent's own attributes, and AddAttr rows show the same attributes scaled by the add
        /// ratio.
        /// </summary>
        List<UILabel> _attrList = new List<UILabel>();
        List<UILabel> _attrNameList = new List<UILabel>();
        List<UILabel> _addAttrList = new List<UILabel>();
        List<UILabel> _addAttrNameList = new List<UILabel>();

        /// <summary>
        /// Taken from the icon pool on the first RefreshInfo and returned in OnDisable, so it is
        /// null between a disable and the next refresh.
        /// </summary>
        CommonIcon _icon;
        UISprite _rarity;
        UILabel _levelLabel;
        UILabel _addLabel;
        UILabel _extraLabel;

        UIGrid _btnGrid;
        GameObject _upButton;
        GameObject _removeButton;
        GameObject _wearButton;

        GameObject _skill;
        UILabel _noSkillLabel;
        IconLoad _skillIcon;
        UILabel _skillNameLabel;
        UILabel _skillDesLabel;
        GameObject _skillChangeButton;

        PetNewInfo _petNewInfo;     //伴侣主宠物
        PetNewDependentsInfo _info;

        public override void Awake()
        {
            Transform tf = transform.Find("Attr/AttrGrid");
            for (int i = 0; i < tf.childCount; i++)
            {
                UILabel lab = tf.Find("AttrLabel" + i).GetComponent<UILabel>();
                _attrList.Add(lab);
                _attrNameList.Add(lab.transform.Find("Label").GetComponent<UILabel>());
            }

            tf = transform.Find("AddAttr/AttrGrid");
            for (int i = 0; i < tf.childCount; i++)
            {
                UILabel lab = tf.Find("AttrLabel" + i).GetComponent<UILabel>();
                _addAttrList.Add(lab);
                _addAttrNameList.Add(lab.transform.Find("Label").GetComponent<UILabel>());
            }

            _levelLabel = transform.Find("Grid/LevelLabel").GetComponent<UILabel>();
            _addLabel = transform.Find("Grid/AddLabel").GetComponent<UILabel>();
            _extraLabel = transform.Find("Grid/ExtraLabel").GetComponent<UILabel>();

            _upButton = transform.Find("UpButton").gameObject;
            _btnGrid = transform.Find("BtnGrid").GetComponent<UIGrid>();
            _wearButton = _btnGrid.transform.Find("WearButton").gameObject;
            _removeButton = _btnGrid.transform.Find("RemoveButton").gameObject;

            // The null-conditional leaves _rarity null when the prefab has no Icon/Rarity node.
            _rarity = gameObject.transform.Find("Icon/Rarity")?.GetComponent<UISprite>();

            _skill = transform.Find("Skill").gameObject;
            _skillIcon = _skill.transform.Find("Icon").AddComponent<IconLoad>();
            _skillNameLabel = _skill.transform.Find("NameLabel").GetComponent<UILabel>();
            _skillDesLabel = _skill.transform.Find("DesLabel").GetComponent<UILabel>();
            _skillChangeButton = _skill.transform.Find("ChangeButton").gameObject;
            _noSkillLabel = transform.Find("NoSkillLabel").GetComponent<UILabel>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            _info = obj as PetNewDependentsInfo;
            // The main pet found here is used by wear, remove and the candidate filter in
            // OnWearClick.
            _petNewInfo = PetNewManager.GetPetInfoByUid(_info.mainId);       //主宠物

            RefreshInfo();
        }

        void RefreshInfo()
        {
            // Fetched lazily so a re-enabled panel gets a new pooled icon after OnDisable returned
            // the old one.
            if (_icon == null)
                _icon = GameObjectPoolManager.iconCache.AddComponent(transform.Find("Icon").gameObject);
            NewPetSpouseLevelDefintion def = _info.lvDef;

            HotCommonIcon.Init(_icon, _info.info, false);
            _icon.numLabel = _info.info.level.ToString();
            _icon.SetCommonLabel(true);

            HotNewPetQualityEnum.SetQualitySprite(_rarity, _info.info.definition.quality, true);

            _levelLabel.text = _info.level.ToString();
            // Ratios are fractions: addRaito 0.125 displays 12.5%, and 0.1 displays 10%.
            _addLabel.text = (def.addRaito * 100f).ToString("0.##") + "%";
            float addRaito = def.addRaito;
            // The extra ratio joins the total only when isExtra is set; otherwise it is still
            // shown, wrapped in colour markup. For example, 0.1 base plus 0.05 extra scales the
            // added attributes by 0.15.
            if (_info.isExtra)
            {
                _extraLabel.text = (def.extendAddRaito * 100f).ToString("0.##") + "%";
                addRaito += def.extendAddRaito;
            }
            else
            {
                _extraLabel.text = "[C][B2B2B2]" + (def.extendAddRaito * 100f).ToString("0.##") + "%[-][/C]";
            }
            NewPetCalculateUtil.GetPetProDes(_attrNameList, _attrList, _info.info, 1f, true, true);
            NewPetCalculateUtil.GetPetProDes(_addAttrNameList, _addAttrList, _info.info, addRaito, true, true);  
            RefreshSkill();

            // Upgrading stays available only while the level table has an entry for level + 1.
            if (NewPetSpouseDefined.GetInstance().GetLevelDef(_info.def, _info.level + 1) != null)
                _upButton.SetActive(true);
            else
                _upButton.SetActive(false);
        }

        /// <summary>
        /// Handles three states. With no skill unlocked, only the no-skill label shows. With a
        /// skill and a found definition, the icon, name, level and description show. With a skill
        /// but no definition for skillId, both the skill block and the label are hidden.
        /// </summary>
        private void RefreshSkill()
        {
            if (_info.isSkillUp)
            {
                _skill.SetActive(true);
                _noSkillLabel.gameObject.SetActive(false);

                uint skillId = _info.skillId;
                SkillDefinition skillDef = SkillDefined.GetInstance().GetSkillDefinition(skillId, 0);
                if (skillDef != null)
                {
                    _skillIcon.Init("Icon/Skill", skillDef.iconId);
                    _skillNameLabel.text = skillDef.name + " Lv." + skillDef.level;
					_skillDesLabel.text = skillDef.des;
                    // Slot position 1 hides the change button, and OnSkillClick applies the same
                    // check.
                    if (_info.pos == 1)
                    {
                        _skillChangeButton.SetActive(false);
                    }
                    else
                    {
                        _skillChangeButton.SetActive(true);
                    }
                }
                else
                {
                    _skill.SetActive(false);
                    _noSkillLabel.gameObject.SetActive(false);
                }
            }
            else
            {
                _skill.SetActive(false);
                _noSkillLabel.gameObject.SetActive(true);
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
            UIEventListener.Get(_upButton).onClick -= OnUpClick;
            UIEventListener.Get(_removeButton).onClick -= OnRemoveClick;
            UIEventListener.Get(_wearButton).onClick -= OnWearClick;
            UIEventListener.Get(_skillChangeButton).onClick -= OnSkillClick;
            PetNewManager.OnWearDependents -= OnWearDependents;
            PetNewManager.OnUpDependents -= OnUpDependents;
            PetNewManager.OnSelectSkillDependents -= OnSelectSkillDependents;

            // Returns the icon to the pool and clears the field so RefreshInfo fetches a new one
            // next time.
            if (_icon != null)
            {
                GameObjectPoolManager.ManualDropToCache(_icon, true);
                _icon = null;
            }
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_upButton).onClick += OnUpClick;
            UIEventListener.Get(_removeButton).onClick += OnRemoveClick;
            UIEventListener.Get(_wearButton).onClick += OnWearClick;
            UIEventListener.Get(_skillChangeButton).onClick += OnSkillClick;
            PetNewManager.OnWearDependents += OnWearDependents;
            PetNewManager.OnUpDependents += OnUpDependents;
            PetNewManager.OnSelectSkillDependents += OnSelectSkillDependents;
        }

        /// <summary>
        /// The event handlers ignore their arguments and refresh whenever an info is bound,
        /// whichever slot raised the event.
        /// </summary>
        private void OnSelectSkillDependents(uint uid, uint arg2)
        {
            if (_info != null)
            {
                RefreshSkill();
            }
        }

        private void OnUpDependents(uint uid, uint pos)
        {
            if (_info != null)
            {
                RefreshInfo();
            }
        }

        private void OnWearDependents(uint uid, uint pos)
        {
            if (_info != null)
            {
                // A uid of 0 after a wear change hides this panel by name; any other uid refreshes
                // it.
                if (_info.uid == 0)
                {
                    UIManager.HideModule("PetDependentsPanel", true);
                }
                else
                {
                    RefreshInfo();
                }
            }
        }

        /// <summary>
        /// Candidates exclude the main pet, pets whose mainPetId is the main pet, and any pet with
        /// at least one dependent slot holding a non-zero uid. The rest are sorted with OnSort2 and
        /// passed to the select panel, with OnSelectConfirm as the confirm callback.
        /// </summary>
        private void OnWearClick(GameObject go)
        {
            AlertInfo info = new AlertInfo();
            info.OnConfirm = OnSelectConfirm;
            List<PetNewInfo> petList = new List<PetNewInfo>();
            List<PetNewInfo> allPets = PetNewManager.petList;
            for (int i = 0; i < allPets.Count; i++)
            {
                PetNewInfo petNewInfo = allPets[i];
                if (petNewInfo.uid == _petNewInfo.uid ||     //去除当前的
                    petNewInfo.mainPetId == _petNewInfo.uid)    //去除伴侣
                    continue;
                bool isOnWear = false;
                for (int j = 0; j < petNewInfo.dependents.Count; j++)
                {
                    if (petNewInfo.dependents[j].uid != 0)
                    {
                        isOnWear = true;
                        break;
                    }
                }
                if (isOnWear)
                    continue;
                petList.Add(petNewInfo);
            }
            petList.Sort(PetNewInfo.OnSort2);
            UIManager.ShowModule("PetNewSelectPanel", new object[] { petList, info, true, true });
        }

        private void OnSelectConfirm(object obj)
        {
            PetNewInfo info = obj as PetNewInfo;
            if (info != null && _petNewInfo != null && _info != null)
            {
                // Sends this slot's position with the chosen pet and the flag false; OnRemoveClick
                // sends the slot's current pet with the flag true.
                PetNewManager.ReqWearDependents(_petNewInfo, _info.pos, info, false);
            }
        }

        private void OnSkillClick(GameObject go)
        {
            if (_info.pos != 1)
                UIManager.ShowModule("PetDependentsSkillPanel", _info);
        }

        private void OnRemoveClick(GameObject go)
        {
            PetNewManager.ReqWearDependents(_petNewInfo, _info.pos, _info.info, true);
        }

        private void OnUpClick(GameObject go)
        {
            if(_info == null)
            {
                return;
            }
            // Rechecks at click time the same condition that RefreshInfo uses for the button's
            // visibility.
            if (NewPetSpouseDefined.GetInstance().GetLevelDef(_info.def, _info.level + 1) != null)
                UIManager.ShowModule("PetDependentsUpPanel", _info);
            else
                UIManager.ShowFloatTips(LangDefined.GetText("等级已达上限"), 1f);
        }

        public override void Start()
        {

        }
    }
}
