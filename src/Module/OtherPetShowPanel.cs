/*
 * Shows another player's pet: model, name, level, quality, skills, attributes with dependent
 * bonuses, fight power, and up to two dependent pets that change the window height. Awake finds
 * the fixed UI slots once, and Init takes a PetNewInfo and fills dependents, skills, attributes
 * and model in that order. Each refresh hides the slots it leaves unused, so a panel reused for
 * another pet shows no stale entries. The attribute button opens a separate attribute panel with
 * the same pet info and is hooked only while the panel is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

using Dalnoro.App;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;

using Dalnoro.UI;
using Dalnoro.Enums;
using Dalnoro.Mount;
using Dalnoro.Hotfix;
using Dalnoro.App.Util;
using Qingame.Collections;
using System;
using Dalnoro.App.Property;
using Dalnoro.App.Pet;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    /// <summary>
    /// 查看其它玩家的宠物信息面板
    /// </summary>
    class OtherPetShowPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// One entry per child of the Skill node, in order Icon0, Icon1 and so on; RefreshSkillInfo
        /// fills them from the front.
        /// </summary>
        private List<HeroSkillItemShow> _skillList = new List<HeroSkillItemShow>();

        private UIPetModelView _loader;
        private UISprite _qualityLabel;
        private UILabel _nameLabel;
        private UILabel _levelLabel;
        /// <summary>
        /// _attAddList, _listLabel and _attributeLabelList are parallel: entry i of each belongs to
        /// grid child AttrLabel i.
        /// </summary>
        private List<NumberAddLabel> _attAddList;
        private List<UILabel> _attributeLabelList, _listLabel;
        private UIGrid _attrGrid;                               //  得到属性和转换详情格子
        private Transform _skillGrid;
        private NumberAddLabel _fightLabel;

        /// <summary>
        /// Background heights without and with dependents; the window is moved up by half the
        /// chosen height.
        /// </summary>
        private int h1 = 450;
        private int h2 = 620;

        public Transform window;

        public Transform dependGroup;
        /// <summary>
        /// Exactly two slots are built in Awake, so at most two dependents are shown.
        /// </summary>
        public List<OtherPetDependItem> _petDependItem = new List<OtherPetDependItem>();
        public UIWidget bg;

        private GameObject _attrOpenButton;

        private PetNewInfo _petNewInfo;

        public override void Awake()
        {
            _loader                 = transform.Find("WindowGroup/PetModel").AddComponent<UIPetModelView>();

            var win                 = transform.Find("WindowGroup");
            this.window             = win;

            _qualityLabel           = win.Find("Quality")?.GetComponent<UISprite>();
            _nameLabel              = win.Find("NameLabel").GetComponent<UILabel>();
            _levelLabel             = win.Find("LevelLabel").GetComponent<UILabel>();
            _fightLabel             = win.Find("PowerLabel").AddComponent<NumberAddLabel>();

            _skillGrid              = win.Find("Skill");

            // Children are looked up by "Icon" plus index, so the Skill node must hold only
            // children named Icon0 to IconN-1.
            for (int i = 0; i < _skillGrid.transform.childCount; i++)
            {
                _skillList.Add(_skillGrid.transform.Find("Icon" + i).AddComponent<HeroSkillItemShow>());
            }

            _attrGrid               = win.Find("Drow/Attr/AttrGrid").GetComponent<UIGrid>();

            _attributeLabelList     = new List<UILabel>();
            _listLabel              = new List<UILabel>();
            _attAddList             = new List<NumberAddLabel>();
            // Same naming rule: each grid child must be AttrLabel plus its index and have a child
            // named Label.
            for (int i = 0; i < _attrGrid.transform.childCount; i++)
            {
                UILabel attLabel = _attrGrid.transform.Find("AttrLabel" + i).GetComponent<UILabel>();

                _attAddList.Add(attLabel.transform.AddComponent<NumberAddLabel>());
                _listLabel.Add(attLabel.transform.Find("Label").GetComponent<UILabel>());
                _attributeLabelList.Add(attLabel);
            }

            dependGroup = transform.Find("WindowGroup/PetDependGroup");
            var firstSlotTf = transform.Find("WindowGroup/PetDependGroup/DependPetItem");
            var secondSlotTf = transform.Find("WindowGroup/PetDependGroup/DependPetItem (1)");

            var firstDependItem = HotfixUIUtil.AddHotfixItemComponent<OtherPetDependItem>(firstSlotTf);
            var secondDependItem = HotfixUIUtil.AddHotfixItemComponent<OtherPetDependItem>(secondSlotTf);

            _petDependItem.Add(firstDependItem);
            _petDependItem.Add(secondDependItem);

            bg = transform.Find("WindowGroup/Bg000").GetComponent<UIWidget>();

            _attrOpenButton = transform.Find("WindowGroup/AttrOpenButton").gameObject;
            // The button's visibility is decided once here, not on each Init.
            _attrOpenButton.SetActive(PetSkinManager.IsShow);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // A null or wrong-typed argument leaves the labels unchanged; each refresh method
            // below checks for null itself.
            _petNewInfo = obj as PetNewInfo;

            if (_petNewInfo != null && _petNewInfo.definition != null)
            {
                _nameLabel.text     = _petNewInfo.definition.name;
                _levelLabel.text    = _petNewInfo.level.ToString();
                HotNewPetQualityEnum.SetQualitySprite(_qualityLabel, _petNewInfo.definition.quality);
            }

            RefreshDependInfo(_petNewInfo);
            RefreshSkillInfo(_petNewInfo);
            RefreshAttr(_petNewInfo);

            LoadPetModel(_petNewInfo);
        }

        public void RefreshDependInfo(PetNewInfo petInfo)
        {
            dependGroup.gameObject.SetActive(true);

            // Counts dependents whose full info exists with a nonzero uid, including any beyond
            // the available slots.
            int index = 0;

            if (petInfo != null && petInfo.definition != null)
            {
                for (int i = 0; i < petInfo.dependents.Count; i++)
                {
                    var depend = petInfo.dependents[i];

                    if (depend.GetFullInfo() != null && depend.GetFullInfo().uid != 0)
                    {
                        // Dependents past the slot count are counted but not shown.
                        if (index < _petDependItem.Count)
                        {
                            _petDependItem[index].gameObject.SetActive(true);
                            _petDependItem[index].Init(depend.info);
                            _petDependItem[index].SetSeatLevel(depend.level);
                        }

                        index++;
                    }
                }
            }

            for (int i = index; i < _petDependItem.Count; i++)
            {
                _petDependItem[i].gameObject.SetActive(false);
            }

            // With no dependents the group is hidden and the short layout is used: bg height 450
            // and window y 225. Otherwise the height is 620 and y is 310 (integer halves).
            if (index == 0)
            {
                bg.height = h1;
                window.transform.localPosition = new Vector3(0, h1 / 2, 0);
                dependGroup.gameObject.SetActive(false);
            }
            else 
            {
                bg.height = h2;
                window.transform.localPosition = new Vector3(0, h2 / 2, 0);
            }
        }

        public void RefreshSkillInfo(PetNewInfo petInfo)
        {
            // All skill icons are hidden first so only the ones filled below stay visible.
            NGUITools.SetActiveChildren(_skillGrid.gameObject, false);
            if (petInfo != null && petInfo.skillListInfo != null && petInfo.skillListInfo.Count > 0)
            {
                // index packs valid skills into consecutive icons while i keeps the skill's own
                // position; with skills at positions 0 and 2 valid, they land in icons 0 and 1.
                int index = 0;
                for (int i = 0; i < petInfo.skillListInfo.Count; i++)
                {
                    var skillInfo = petInfo.skillListInfo[i];
                    if (skillInfo != null && skillInfo.def != null && skillInfo.def.id != 0)
                    {
                        var item = _skillList[index];
                        item.gameObject.SetActive(true);
                        // Dependent skill positions are 1-based, hence i + 1.
                        uint upId = IsAddSkill(petInfo, i + 1);
                        if (upId != 0)
                        {
                            // A dependent that upgrades this position replaces the skill with its
                            // upgraded definition and turns the level text green. Otherwise the
                            // text is set back to white, because icons are reused.
                            item.Init(SkillDefined.GetInstance().GetSkillDefinition(upId, 0), !skillInfo.isLock, i);

                            Transform levelLabelTf = item.transform.Find("LevelLabel");
                            if (levelLabelTf != null)
                            {
                                var _levelLabel = levelLabelTf.GetComponent<UILabel>();
                                if (_levelLabel != null)
                                {
                                    _levelLabel.color = Color.green;
                                }
                            }
                        }
                        else
                        {
                            item.Init(skillInfo.def, !skillInfo.isLock, i);

                            Transform levelLabelTf = item.transform.Find("LevelLabel");
                            if (levelLabelTf != null)
                            {
                                var _levelLabel = levelLabelTf.GetComponent<UILabel>();
                                if (_levelLabel != null)
                                {
                                    _levelLabel.color = Color.white;
                                }
                            }
                        }

                        index++;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the skillId of the first dependent with a nonzero uid, isSkillUp set and a
        /// matching skillPos, or 0 when none matches.
        /// </summary>
        private uint IsAddSkill(PetNewInfo petInfo, int skillPos)
        {
            for (int i = 0; i < petInfo.dependents.Count; i++)
            {
                var depend = petInfo.dependents[i];
                if (depend.uid != 0  && depend.isSkillUp && depend.skillPos==skillPos)          //  满足这三个条件才会增加技能栏位数
                {
                    return depend.skillId;
                }
            }

            return 0;
        }

        private void RefreshAttr(PetNewInfo petInfo)
        {
            if (petInfo == null) return;

            // Base table for the shown values; dependent bonuses are summed separately below only
            // for the "(+x)" suffix.
            var result = NewPetCalculateUtil.GetPetAttr(petInfo, false, true);//宠物自身属性

            // Sums every dependent's attributes by key, so two dependents giving 50 and 30 of the
            // same attribute show "(+80)".
            DoubleTable dependTemp = new DoubleTable();
            for (int i = 0; i < petInfo.dependents.Count; i++)
            {   
                //轮回顿悟总属性
                foreach (var traingData in NewPetCalculateUtil.GetDependentsAttr(petInfo.dependents[i]).source)
                {
                    dependTemp.AddValue(traingData.Key, traingData.Value);
                }
            }

            int currIndex = 0;

            foreach (var kv in result.source)
            {
                // Stops once all label slots are used; further attributes are not shown.
                if (currIndex >= _attAddList.Count)
                {
                    break;
                }
                string key  = kv.Key;
                double value= kv.Value;

                AttributeDefinition attribute   = AttributeDefined.GetInstance().GetAttributeDefinition(key);
                // Keys with no AttributeDefinition are skipped and take no slot.
                if (attribute != null)
                {
                    _attAddList[currIndex].gameObject.SetActive(true);
                    _listLabel[currIndex].text = attribute.typeName;

                    double depend = dependTemp.GetValue(key);
                    if (depend>0)
                    {
                        var add = string.Format("(+{0})",AttributeDefined.GetInstance().GetShowValue(attribute, depend));
                        // Non-percentage values are floored for the number animation, e.g. 1234.7
                        // counts to 1234, and the "(+x)" suffix is kept in the format string.
                        // Percentage values pass through unrounded.
                        if (!attribute.isPercentage)
                        {
                            _attAddList[currIndex].SetLabel(AttributeDefined.GetInstance().GetShowValue(attribute, value) + add, Math.Floor(value), false, "{0}" + add);
                        }
                        else
                        {
                            _attAddList[currIndex].SetLabel(AttributeDefined.GetInstance().GetShowValue(attribute, value) + add, value, false, "{0}");
                        }
                    }
                    else
                    {
                        if (!attribute.isPercentage)
                        {
                            _attAddList[currIndex].SetLabel(AttributeDefined.GetInstance().GetShowValue(attribute, value), Math.Floor(value), false);
                        }
                        else
                        {
                            _attAddList[currIndex].SetLabel(AttributeDefined.GetInstance().GetShowValue(attribute, value), value, false);
                        }
                    }
                    currIndex++;
                }
            }

            // Hides slots left over from a pet with more attributes.
            for (int i = currIndex; i < _attAddList.Count; i++)
            {
                _attAddList[i].gameObject.SetActive(false);
            }

            // A separate full attribute table, built by AddPetAttr, feeds the fight power
            // calculation.
            DoubleTable addAttr = new DoubleTable();
            NewPetCalculateUtil.AddPetAttr(petInfo, addAttr, true, true);

#region  设置战斗力
            // The private static map in UnitAttributeUtil is reached by reflection and cleared
            // first, so the totals CalculateIncTotalAttribute derives from addAttr reflect only
            // this pet.
            var _incTotalMap = ClassPrivateTool.GetStaticNoPublicField(typeof(UnitAttributeUtil), "_incTotalMap") as Dictionary<AttributeDefinition, double>;
            if (_incTotalMap != null)
                _incTotalMap.Clear();
            ClassPrivateTool.CallStaticMethod(typeof(UnitAttributeUtil), "CalculateIncTotalAttribute", addAttr);
            var start = UnitCalculateUtil.GetFightPower(addAttr, 1, 1, 1);
            _fightLabel.SetLabel(start.ToString(), start, false);
#endregion
        }

        private void LoadPetModel(PetNewInfo petinfo)
        {
            // Without a definition no model is loaded and the loader keeps whatever it showed
            // before.
            if (petinfo != null && petinfo.definition != null)
            {
                _loader.InitNew(petinfo.modelId, 100, 0, "idle");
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
            // Paired with OnEnable so the click handler is subscribed at most once while the panel
            // is enabled.
            UIEventListener.Get(_attrOpenButton).onClick -= OnAttrOpenClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_attrOpenButton).onClick += OnAttrOpenClick;
        }

        private void OnAttrOpenClick(GameObject go)
        {
            if (_petNewInfo != null)
            {
                UIManager.ShowModule("PetAttrGroupPanel", _petNewInfo);
            }
        }

        public override void Start()
        {
        }
    }
}
