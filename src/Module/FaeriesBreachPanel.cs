/*
 * Shows one faerie's next breakthrough (its next phase), then checks the costs and sends the
 * breakthrough request. Awake caches the child widgets once. Init takes a FaeriesInfo, looks up
 * the definition for phase + 1, and closes the panel if there is none; otherwise it fills in the
 * attribute rows, the skill block and the costs from that definition. OnEnable and OnDisable pair
 * the click handlers with the global breach event. The faerie selection is built lazily on the
 * first cost click, is shared with the select panel and is dropped on disable. The up button
 * checks items and selected faeries, may ask for one or two confirmations, then calls
 * FaeriesManager.ReqBreach; the breach event opens the result panel and hides this one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.Faeries;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    public class FaeriesBreachPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// Pooled icon: Init takes it from GameObjectPoolManager.iconCache only when it is null,
        /// and OnDisable returns it to the pool and clears it, so each enable cycle holds at most
        /// one.
        /// </summary>
        private CommonIcon _icon;
        private UILabel _nameLabel;
        private UILabel _levelLabel;
        private UILabel _maxLevelLabel;

        /// <summary>
        /// Grid whose children are the attribute rows; the number of rows is fixed by the prefab
        /// and read once in Awake.
        /// </summary>
        private UIGrid _attr;
        /// <summary>
        /// The three lists are parallel: index i holds the name label, the current value label and
        /// the next value label of the same row.
        /// </summary>
        private List<UILabel> _attrList = new List<UILabel>();
        private List<UILabel> _valueList = new List<UILabel>();
        private List<UILabel> _nextList = new List<UILabel>();

        private GameObject _skill;
        private IconLoad _skillIcon;
        private UILabel _skillNameLabel;
        private UILabel _skillDesLabel;
        private UILabel _skillNextLabel;

        private GameObject _upButton;
        private UIGrid _grid;//消耗资源
        /// <summary>
        /// Reusable cost entries under _grid; the list only grows, and entries beyond the current
        /// cost count are hidden rather than destroyed.
        /// </summary>
        private List<FaeriesBreachCost> _costList = new List<FaeriesBreachCost>();
        private UILabel _numLabel;//消耗仙灵
        private UISprite _cost;
        private GameObject _costAdd;

        private FaeriesInfo _faeriesInfo;
        /// <summary>
        /// Definition of phase + 1, set in Init; null means the faerie cannot advance further.
        /// Every refresh and click handler reads it.
        /// </summary>
        private FaeriesAdvancedDefinition _nextDef;
        private PrefabMount _mount;
        /// <summary>
        /// Prefab template taken from PrefabMount; GetCostItem instantiates it under _grid when the
        /// pool runs short.
        /// </summary>
        private GameObject FaeriesBreachCost;
        /// <summary>
        /// Selection state for the faeries to sacrifice; built on the first cost click and reset to
        /// null in OnDisable, so each opening starts with nothing selected.
        /// </summary>
        private FaeriesSelectInfo _selectInfo;
        /// <summary>
        /// All lookups use fixed child paths; Transform.Find returns null for a missing child, so a
        /// renamed node makes the following GetComponent call throw here.
        /// </summary>
        public override void Awake()
        {
            _mount = transform.GetComponent<PrefabMount>();
            this.FaeriesBreachCost = _mount.GetGameObject("FaeriesBreachCost");

            var tran = transform.Find("Up");
            _levelLabel = tran.Find("LevelLabel").GetComponent<UILabel>();
            _maxLevelLabel = tran.Find("MaxLevelLabel").GetComponent<UILabel>();
            _nameLabel = tran.Find("NameLabel").GetComponent<UILabel>();
            _upButton = tran.Find("UpButton").gameObject;
            _attr = tran.Find("Attr").GetComponent<UIGrid>();
            // Every child of Attr must have ValueLabel and NextLabel children, otherwise Find
            // returns null and the call throws.
            for (int i = 0; i < _attr.transform.childCount; i++)
            {
                var ul = _attr.transform.GetChild(i).GetComponent<UILabel>();
                _attrList.Add(ul);
                _valueList.Add(ul.transform.Find("ValueLabel").GetComponent<UILabel>());
                _nextList.Add(ul.transform.Find("NextLabel").GetComponent<UILabel>());
            }

            _skill = tran.Find("Skill").gameObject;
            _skillIcon = _skill.transform.Find("Icon").AddComponent<IconLoad>();
            _skillNameLabel = _skill.transform.Find("NameLabel").GetComponent<UILabel>();
            _skillDesLabel = _skill.transform.Find("DesLabel").GetComponent<UILabel>();
            _skillNextLabel = _skill.transform.Find("NextLabel").GetComponent<UILabel>();

            _grid = tran.Find("Grid").GetComponent<UIGrid>();
            var faeriesTran = tran.Find("Faeries");
            _cost = faeriesTran.GetComponent<UISprite>();
            _numLabel = faeriesTran.Find("NumLabel").GetComponent<UILabel>();
            _costAdd = faeriesTran.Find("Add").gameObject;

        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // The 'as' cast yields null for any other argument type, and the following lines then
            // dereference _faeriesInfo.
            _faeriesInfo = obj as FaeriesInfo;
            // The icon is only fetched when missing, because OnDisable returns it and sets the
            // field to null.
            if (_icon == null)
            {
                _icon = GameObjectPoolManager.iconCache.AddComponent(transform.Find("Up/Icon").gameObject);
            }
            HotCommonIcon.Init(_icon, _faeriesInfo);

            _nameLabel.text = _faeriesInfo.def.name;
            _levelLabel.text = _faeriesInfo.level.ToString();

            _nextDef = FaeriesDefined.GetInstance().GetAdvancedDef(_faeriesInfo.faeriesId, (byte)(_faeriesInfo.phase + 1));
            // Hiding and returning here means RefreshAttr, RefresSkill and RefresCost can read
            // _nextDef without null checks.
            if (_nextDef == null)//不能再升级了
            {
                UIManager.HideModule(HotfixUIModuleName.FaeriesBreachPanel);
                return;
            }
            // The shown cap is the level limit the faerie will have once this breakthrough is done
            // (see GetMaxLevel).
            _maxLevelLabel.text = GetMaxLevel().ToString();

            RefreshAttr();//属性

            RefresSkill();//技能

            RefresCost();//消耗

        }

        /// <summary>
        /// Looks two phases ahead: the advanceLevel of phase + 2 is the level needed for the
        /// breakthrough after this one, so it is the cap reached now. Example: at phase 1, if phase
        /// 3 has advanceLevel 40, the label shows 40. When no phase + 2 exists, it falls back to
        /// the level of the last entry in the quality's experience list; an empty list would make
        /// the index -1 and throw.
        /// </summary>
        private uint GetMaxLevel()
        {
            var def = FaeriesDefined.GetInstance().GetAdvancedDef(_faeriesInfo.faeriesId, (byte)(_faeriesInfo.phase + 2));//下一个突破
            if (def == null)
            {
                var expList = FaeriesDefined.GetInstance().GetExpDefList(_faeriesInfo.def.quality);
                return expList[expList.Count - 1].level;
            }
            return def.advanceLevel;//突破等级限制
        }

        /// <summary>
        /// Builds two maps keyed by attribute: "now" is base stats plus the current phase's
        /// bonuses, "next" is base stats plus the next phase's bonuses. Base stats go into both
        /// maps because a breakthrough does not change the level. It then writes the rows, followed
        /// by any special (ex) attributes, and hides the rows left over.
        /// </summary>
        private void RefreshAttr()
        {
            var def = _faeriesInfo.def;
            var adDef = _faeriesInfo.adDef;
            uint level = _faeriesInfo.level;
            // Growth applies from level 2 on, so level L adds (L - 1) steps; level 0 is clamped so
            // the uint cannot wrap. Example: level 5, base 100, grow 10 gives 100 + 4 * 10 = 140.
            if (level > 0)
            {
                level--;
            }
            int attrNext = 0;//下个基础属性
            Dictionary<AttributeDefinition, double> attrDictNow = new Dictionary<AttributeDefinition, double>();//当前属性
            Dictionary<AttributeDefinition, double> attrDictNext = new Dictionary<AttributeDefinition, double>();//下个属性
            if (def.baseAttr != null && def.baseAttrValue != null && def.baseAttrGrow != null)
            {
                // Taking the shortest of the three arrays keeps each index valid in all of them.
                attrNext = Math.Min(def.baseAttr.Length, def.baseAttrValue.Length);
                attrNext = Math.Min(attrNext, def.baseAttrGrow.Length);
            }

            for (int i = 0; i < attrNext; i++)
            {
                var attrDef = AttributeDefined.GetInstance().GetAttributeDefinition(def.baseAttr[i]);
                if (attrDef != null)
                {
                    var value = def.baseAttrValue[i] + level * def.baseAttrGrow[i];
                    ParseAddAttributeValue(attrDictNow, attrDef, value);
                    ParseAddAttributeValue(attrDictNext, attrDef, value);
                }
            }

            attrNext = 0;
            if (_nextDef.addAttr != null && _nextDef.addAttrValue != null)
            {
                attrNext = Math.Min(_nextDef.addAttr.Length, _nextDef.addAttrValue.Length);
            }
            int addAttr = 0;
            // The current phase bonuses are bounded by their own arrays, separately from the next
            // phase.
            if (adDef.addAttr != null && adDef.addAttrValue != null)
            {
                addAttr = Math.Min(adDef.addAttr.Length, adDef.addAttrValue.Length);
            }

            // The loop is driven by the next phase's attribute ids. The current value at index i
            // comes from adDef.addAttrValue[i] by position, and adDef.addAttr is never read. An
            // attribute found only in the next phase goes into the next map alone, so its row
            // later shows a current value of "0".
            for (int i = 0; i < attrNext; i++)
            {
                var attrDef = AttributeDefined.GetInstance().GetAttributeDefinition(_nextDef.addAttr[i]);
                if (attrDef != null)
                {
                    if (i < addAttr)
                    {
                        ParseAddAttributeValue(attrDictNow, attrDef, adDef.addAttrValue[i]);
                        ParseAddAttributeValue(attrDictNext, attrDef, _nextDef.addAttrValue[i]);
                    }
                    else
                    {
                        ParseAddAttributeValue(attrDictNext, attrDef, _nextDef.addAttrValue[i]);
                    }
                }
            }

            int attrIndex = 0;
            // Rows are filled in the order the next map enumerates; entries beyond the number of
            // prefab rows are skipped silently.
            foreach (var pair in attrDictNext)
            {
                if (_attrList.Count > attrIndex)
                {
                    _attrList[attrIndex].gameObject.SetActive(true);
                    _attrList[attrIndex].text = pair.Key.typeName;
                    // Multiplicative attributes (non-empty baseType) are stored as a product of (1
                    // + v) factors, so 1 is subtracted to show the net rate. Example: bonuses of
                    // 0.1 and 0.2 are stored as 1.1 * 1.2 = 1.32 and shown as 0.32.
                    _nextList[attrIndex].text = AttributeDefined.GetInstance().GetShowValue(pair.Key,
                        string.IsNullOrEmpty(pair.Key.baseType) ? pair.Value : pair.Value - 1);
                    double value;
                    if (attrDictNow.TryGetValue(pair.Key, out value))
                    {
                        _valueList[attrIndex].text = AttributeDefined.GetInstance().GetShowValue(pair.Key,
                            string.IsNullOrEmpty(pair.Key.baseType) ? value : value - 1);
                    }
                    else
                    {
                        _valueList[attrIndex].text = "0";
                    }
                    attrIndex++;
                }
            }
            // Special attributes are listed only when the next phase has a description. Each row
            // is labelled "name(description)", and its current value is blank when the current
            // phase has no value at that index.
            var des = HotfixHeroUtil.FaeriesExDes(_nextDef);//特殊属性
            if (!string.IsNullOrEmpty(des))
            {
                attrNext = 0;
                if (_nextDef.exAttr != null && _nextDef.exAttrValue != null)
                {
                    attrNext = Math.Min(_nextDef.exAttr.Length, _nextDef.exAttrValue.Length);
                }
                addAttr = 0;
                if (adDef.exAttr != null && adDef.exAttrValue != null)
                {
                    addAttr = Math.Min(adDef.exAttr.Length, adDef.exAttrValue.Length);
                }

                for (int i = 0; i < attrNext; i++)
                {
                    var attrDef = AttributeDefined.GetInstance().GetAttributeDefinition(_nextDef.exAttr[i]);
                    if (attrDef != null)
                    {
                        if (_attrList.Count > attrIndex)
                        {
                            _attrList[attrIndex].text = string.Format("{0}({1})", attrDef.typeName, des);
                            _attrList[attrIndex].gameObject.SetActive(true);
                            _nextList[attrIndex].text =
                                AttributeDefined.GetInstance().GetShowValue(attrDef, _nextDef.exAttrValue[i]);
                            if (i < addAttr)
                            {
                                _valueList[attrIndex].text =
                                    AttributeDefined.GetInstance().GetShowValue(attrDef, adDef.exAttrValue[i]);
                            }
                            else
                            {
                                _valueList[attrIndex].text = string.Empty;
                            }
                            attrIndex++;
                        }
                    }
                }
            }
            // Rows left over from a previous, longer list are hidden, and Reposition closes the
            // gaps in the grid.
            for (int i = attrIndex; i < _attrList.Count; i++)
            {
                _attrList[i].gameObject.SetActive(false);
            }
            _attr.Reposition();
        }
        /// <summary>
        /// Accumulates in one of two ways. Attributes with a baseType compound by multiplication,
        /// starting from 1 + value. All others are summed. Example: a multiplicative attribute
        /// given 0.1 and then 0.2 ends at 1.32; an additive one given 10 and then 5 ends at 15. A
        /// null definition is ignored.
        /// </summary>
        private void ParseAddAttributeValue(Dictionary<AttributeDefinition, double> dict, AttributeDefinition attrDef, double value)
        {
            if (attrDef != null)
            {
                if (!string.IsNullOrEmpty(attrDef.baseType))
                {
                    if (dict.ContainsKey(attrDef))
                    {
                        //加算是乘算
                        dict[attrDef] *= (1 + value);
                    }
                    else
                    {
                        dict.Add(attrDef, (value + 1));
                    }
                    return;
                }
                if (dict.ContainsKey(attrDef))
                {
                    dict[attrDef] += value;
                }
                else
                {
                    dict.Add(attrDef, value);
                }
            }
        }

        //技能
        private void RefresSkill()
        {
            // A skill id of 0 means the next phase grants no skill, so the whole block is hidden.
            if (_nextDef.addSkill != 0)
            {
                _skill.SetActive(true);
                var skillDef = SkillDefined.GetInstance().GetSkillDefinition(_nextDef.addSkill);
                var skillDesDef = SkillDesDefined.GetInstance().GetSkillDesDefintion(_nextDef.addSkill);
                if(skillDef != null && skillDesDef != null)
                {
                    _skillIcon.Init("Icon/Skill", skillDef.iconId);
                    var adDef = _faeriesInfo.adDef;
                    // When the current phase already has a different skill id, the next skill is
                    // shown as an upgrade. The name carries level - 1 and the next label carries
                    // level (definition level 3 shows "Lv.2" then "Lv.3"). The description is the
                    // old skill's nextDes, or the new skill's own text if the old one has no
                    // description entry. Otherwise the new skill is shown at its own level with
                    // its own description.
                    if (adDef.addSkill != 0 && adDef.addSkill != _nextDef.addSkill)
                    {
                        _skillNameLabel.text = $"{skillDef.name} Lv.{skillDef.level - 1}";

                        _skillNextLabel.gameObject.SetActive(true);
                        _skillNextLabel.text = $"Lv.{skillDef.level}";
                        var desOldDef = SkillDesDefined.GetInstance().GetSkillDesDefintion(adDef.addSkill);
                        if(desOldDef != null)
                        {
                            _skillDesLabel.text = desOldDef.nextDes;
                        }
                        else
                        {
                            _skillDesLabel.text = skillDesDef.des;
                        }
                    }
                    else
                    {
                        _skillDesLabel.text = skillDesDef.des;
                        _skillNextLabel.gameObject.SetActive(true);
                        _skillNameLabel.text = $"{skillDef.name} Lv.{skillDef.level}";
                    }
                }
            }
            else
            {
                _skill.SetActive(false);
            }
        }

        //消耗
        private void RefresCost()
        {
            // Init has already returned when _nextDef is null; this check still guards any other
            // caller.
            if (_nextDef != null)
            {
                int costCount = 0;
                if (_nextDef.costItems != null && _nextDef.costNum != null)
                {
                    costCount = Math.Min(_nextDef.costItems.Length, _nextDef.costNum.Length);
                }
                // Cost indexes are requested in order from 0, so entry i of the pool always shows
                // cost i.
                for (int i = 0; i < costCount; i++)
                {
                    GetCostItem(i).Init(_nextDef.costItems[i], _nextDef.costNum[i]);
                }

                // Hides the pooled entries left over from a longer cost list shown before.
                for (int i = costCount; i < _costList.Count; i++)
                {
                    _costList[i].gameObject.SetActive(false);
                }
                _grid.Reposition();

                // The faerie cost slot always starts at "0/N" in red with the add marker shown;
                // OnCallBack updates it once a selection exists.
                if (_nextDef.costFaeriesNum > 0)
                {
                    _cost.gameObject.SetActive(true);
                    _cost.spriteName = UIUtil.GetCommonIconQuality(_faeriesInfo.def.quality);
                    _numLabel.text = TextColorUtil.GetRed("0/" + _nextDef.costFaeriesNum.ToString());
                    _costAdd.SetActive(true);
                }
                else
                {
                    _cost.gameObject.SetActive(false);
                }

            }
        }
        /// <summary>
        /// Returns the pooled entry at index and turns it on, or instantiates the template under
        /// _grid. In the second case the HotfixItem panel is created from the FaeriesBreachCost
        /// class name if it has none yet, and the new entry is appended. Since indexes arrive in
        /// order, the append lands exactly at index.
        /// </summary>
        private FaeriesBreachCost GetCostItem(int index)
        {
            FaeriesBreachCost script = null;
            if (index < _costList.Count)
            {
                script = _costList[index];
                script.gameObject.SetActive(true);
            }
            else
            {
                var hft = NGUITools.AddChild(_grid.gameObject, this.FaeriesBreachCost).GetComponent<HotfixItem>();
                if (hft.panel == null)
                {
                    hft.InitWithHotfixName(typeof(FaeriesBreachCost).Name);
                }
                script = hft.panel as FaeriesBreachCost;
                _costList.Add(script);
            }
            return script;
        }

        /// <summary>
        /// Nothing to release here; all cleanup happens in OnDisable.
        /// </summary>
        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Removes exactly the three handlers that OnEnable adds, so repeated enable and disable
        /// never stacks subscriptions. It also discards the selection and returns the pooled icon.
        /// </summary>
        public override void OnDisable()
        {
            _selectInfo = null;
            if (_icon != null)
            {
                GameObjectPoolManager.ManualDropToCache(_icon);
                _icon = null;
            }
            UIEventListener.Get(_upButton).onClick -= OnUpClick;
            UIEventListener.Get(_cost.gameObject).onClick -= OnCostClick;
            FaeriesManager.OnBreach -= OnBreach;
        }

        /// <summary>
        /// Handlers live only while the panel is enabled, so a breach event arriving while it is
        /// hidden is not handled here.
        /// </summary>
        public override void OnEnable()
        {
            UIEventListener.Get(_upButton).onClick += OnUpClick;
            UIEventListener.Get(_cost.gameObject).onClick += OnCostClick;
            FaeriesManager.OnBreach += OnBreach;
        }

        /// <summary>
        /// On the first click it builds the candidate list. First comes the return item from the
        /// quality's decompose definition, if there is one. Then come the faeries not assigned to a
        /// hero (heroUid 0), not locked, not the one advancing, and of the same quality, ordered by
        /// FaeriesSort. Later clicks reuse that list and only re-sort it with SelectSort, so
        /// earlier choices are kept.
        /// </summary>
        private void OnCostClick(GameObject go)
        {
            if (_selectInfo == null)
            {
                _selectInfo = new FaeriesSelectInfo();
                _selectInfo.num = _nextDef.costFaeriesNum;
                // OnCallBack is attached to the shared info and updates the count label from
                // selectData.
                _selectInfo.callBack += OnCallBack;
                _selectInfo.selectList = new List<FaeriesSelectItemInfo>();

                _selectInfo.selectList = new List<FaeriesSelectItemInfo>();
                var decomposeDef = FaeriesDefined.GetInstance().GetDecomposeDef(_faeriesInfo.def.quality);
                if (decomposeDef != null)
                {
                    var itemDef = ItemManager.GetItemInfo(decomposeDef.backRewardId);
                    if (itemDef != null)
                    {
                        var selInfo = new FaeriesSelectItemInfo(itemDef);
                        _selectInfo.selectList.Add(selInfo);
                    }
                }
                var costFaeries = FaeriesManager.list.FindAll(p => p.heroUid == 0 && p.isLock == false && p.uid != _faeriesInfo.uid && p.def.quality == _faeriesInfo.def.quality);
                costFaeries.Sort(FaeriesSort);
                for (int i = 0; i < costFaeries.Count; i++)
                {
                    var info = new FaeriesSelectItemInfo(costFaeries[i]);
                    // sort records each faerie's position in the list when it was added;
                    // SelectSort uses it to restore that order among unselected entries.
                    info.sort = _selectInfo.selectList.Count;
                    _selectInfo.selectList.Add(info);
                }

            }
            else
            {
                _selectInfo.selectList.Sort(SelectSort);
            }
            UIManager.ShowModule(HotfixUIModuleName.FaeriesSelectPanel, _selectInfo);
        }
        /// <summary>
        /// Entries with a quantity selected (rawData &gt; 0) come before unselected ones, and ties
        /// keep the order recorded in sort. Example: sorts 1, 2, 3 with only 3 selected give the
        /// order 3, 1, 2.
        /// </summary>
        private int SelectSort(FaeriesSelectItemInfo x, FaeriesSelectItemInfo y)
        {
            if (x.rawData == 0 && y.rawData > 0)
            {
                return 1;
            }
            if (x.rawData > 0 && y.rawData == 0)
            {
                return -1;
            }
            if (x.sort > y.sort)
            {
                return 1;
            }
            if (x.sort < y.sort)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Ascending by phase, then level, then faeriesId, so the least advanced faeries are
        /// offered first.
        /// </summary>
        private int FaeriesSort(FaeriesInfo x, FaeriesInfo y)
        {
            if (x.phase > y.phase)
            {
                return 1;
            }
            if (x.phase < y.phase)
            {
                return -1;
            }

            if (x.level > y.level)
            {
                return 1;
            }
            if (x.level < y.level)
            {
                return -1;
            }

            if (y.faeriesId < x.faeriesId)
            {
                return 1;
            }
            if (y.faeriesId > x.faeriesId)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Compares the selected quantity with the requirement. Example: need 3 with 2 selected
        /// shows a red "2/3" and keeps the add marker; 3 or more shows the plain text and hides the
        /// marker.
        /// </summary>
        private void OnCallBack()
        {
            if (_nextDef.costFaeriesNum > 0 && _selectInfo != null)
            {
                var selData = _selectInfo.selectData;
                if (selData < _nextDef.costFaeriesNum)
                {
                    _numLabel.text = TextColorUtil.GetRed(selData.ToString() + "/" + _nextDef.costFaeriesNum.ToString());
                    _costAdd.SetActive(true);
                    return;
                }
                else
                {
                    _numLabel.text = selData.ToString() + "/" + _nextDef.costFaeriesNum.ToString();
                    _costAdd.SetActive(false);
                    return;
                }
            }
        }

        /// <summary>
        /// Any breach event closes this panel, but the result panel opens only when the event
        /// carries this same FaeriesInfo instance (reference equality).
        /// </summary>
        private void OnBreach(FaeriesInfo obj)
        {
            if (_faeriesInfo == obj)
            {
                UIManager.ShowModule(HotfixUIModuleName.FaeriesBreachResultPanel, _faeriesInfo);
            }
            UIManager.HideModule(HotfixUIModuleName.FaeriesBreachPanel);
        }
        /// <summary>
        /// Checks run in a fixed order: each item cost against the owned count, then the faerie
        /// cost. The first shortfall shows a tip and stops, before any confirmation is asked.
        /// </summary>
        void OnUpClick(GameObject go)
        {
            if (_nextDef != null)
            {
                int costCount = 0;
                if (_nextDef.costItems != null && _nextDef.costNum != null)
                {
                    costCount = Math.Min(_nextDef.costItems.Length, _nextDef.costNum.Length);
                }
                for (int i = 0; i < costCount; i++)
                {
                    if (ItemManager.GetItemCount(_nextDef.costItems[i]) < _nextDef.costNum[i])
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("消耗资源不足"));
                        return;
                    }
                }
                bool senior = false;
                bool isBlak = false;
                List<FaeriesSelectItemInfo> list = new List<FaeriesSelectItemInfo>();
                if (_nextDef.costFaeriesNum > 0)
                {
                    if (_selectInfo == null)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("消耗仙灵不足"));
                        return;
                    }
                    uint selectedFaeriesNum = 0;
                    // Only entries with rawData > 0 count, and rawData is added as a quantity, so
                    // the return item and faeries sum together. Example: 2 return items plus 1
                    // faerie meet a requirement of 3. Only entries with a faeriesInfo can set the
                    // senior flag (rare definition) or the isBlak flag (level above 1).
                    for (int i = 0; i < _selectInfo.selectList.Count; i++)
                    {
                        var selInfo = _selectInfo.selectList[i];
                        if (selInfo.rawData > 0)
                        {
                            if (selInfo.faeriesInfo != null)
                            {
                                if (selInfo.faeriesInfo.def.isSenior)
                                {
                                    senior = true;
                                }
                                if (selInfo.faeriesInfo.level > 1)
                                {
                                    isBlak = true;
                                }
                            }
                            selectedFaeriesNum += selInfo.rawData;
                            list.Add(selInfo);
                        }
                    }
                    if (selectedFaeriesNum < _nextDef.costFaeriesNum)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("消耗仙灵不足"));
                        return;
                    }
                }
                // Rare material asks for confirmation first; confirming calls TryUp, which may ask
                // a second time for levelled material.
                if (senior)
                {
                    string content = LangDefined.GetText("材料中包含稀有仙灵，是否继续突破？");
                    UIManager.ShowAlert("DefaultConfirmAlertPanel", content, obj =>
                    {
                            TryUp(list, isBlak);
                       
                    }, null);
                }
                else
                {
                    TryUp(list, isBlak);
                }
            }
        }

        /// <summary>
        /// When a selected faerie has been levelled, it shows the refund preview from GetBlak and
        /// sends the request only on confirm; otherwise it sends the request at once.
        /// </summary>
        private void TryUp(List<FaeriesSelectItemInfo> selectList,bool isBlack)
        {
            if (isBlack)
            {
                var gets = GetBlak(selectList);
                PetAlertInfo info = new PetAlertInfo();
                info.message = LangDefined.GetText("消耗材料中包含已升级的仙灵,升级消耗将会返还,是否突破?");
                info.list = gets;
                info.OnConfirm = id =>
                {
                    FaeriesManager.ReqBreach(_faeriesInfo, selectList);
                };
                UIManager.ShowModule("DefaultReturnAlertPanel", info);
            }
            else
            {
                FaeriesManager.ReqBreach(_faeriesInfo, selectList);
            }
        }

        /// <summary>
        /// Builds the refund preview for each selected faerie. It adds the total level-up cost for
        /// its quality and level, the stored experience converted into experience items, and, for
        /// every breakthrough phase up to and including its current one, that phase's item costs
        /// plus a return item count equal to costFaeriesNum. Entries without a faeriesInfo, such as
        /// the return item itself, add nothing.
        /// </summary>
        private List<AwardInfoDefinition> GetBlak(List<FaeriesSelectItemInfo> list)
        {
            var expItemDef = ItemDefined.GetInstance().GetItemDefinition(HotProjectDefined.faeriesExp);//经验升级消耗

            var getList = new List<AwardInfoDefinition>();
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].faeriesInfo != null)
                {
                    var info = list[i].faeriesInfo;
                    var decomposeDef = FaeriesDefined.GetInstance().GetDecomposeDef(info.def.quality);
                    var exp = FaeriesDefined.GetInstance().GetLevelCostAll(info.def.quality, info.level);
                    if (exp != null && exp.def != null)
                    {
                        //升级消耗
                        foreach (var cost in exp.def.costItemDict)
                        {
                            AddItem(5, cost.Key, cost.Value, getList);
                        }
                        //经验返还
                        if (info.exp > 0 && expItemDef != null)
                        {
                            // The division is truncated by the uint cast. Example: 250 exp with
                            // effectNum1 100 gives 2.5, so 2 items.
                            AddItem(5, expItemDef.id, (uint)(info.exp / (double)expItemDef.effectNum1), getList);
                        }
                        //突破消耗
                        var lsit = FaeriesDefined.GetInstance().GetAdvancedDefList(info.faeriesId);
                        if (lsit != null)
                        {
                            for (int j = 0; j < lsit.Count; j++)
                            {
                                var adDef = lsit[j];
                                // Only phases the faerie has already passed (phase at or below its
                                // current phase) count toward the refund.
                                if (adDef.phase <= info.phase)
                                {
                                    int numAd = 0;
                                    if (adDef.costItems != null && adDef.costNum != null)
                                    {
                                        numAd = Math.Min(adDef.costItems.Length, adDef.costNum.Length);
                                    }
                                    for (int k = 0; k < numAd; k++)
                                    {
                                        AddItem(5, adDef.costItems[k], adDef.costNum[k], getList);
                                    }
                                    if (adDef.costFaeriesNum > 0 && decomposeDef != null)
                                    {
                                        AddItem(5, decomposeDef.backRewardId, adDef.costFaeriesNum, getList);
                                    }
                                }
                            }
                        }


                    }
                }
            }
            return getList;
        }

        /// <summary>
        /// Merges into an existing entry with the same type and id, so costs repeated across levels
        /// and phases add up into one line; the uint count is stored in the entry as an int.
        /// </summary>
        private void AddItem(byte type, uint id, uint count, List<AwardInfoDefinition> getList)
        {
            // count is unsigned, so only zero returns early and leaves no empty entry in the list.
            if (count <= 0)
            {
                return;
            }
            var getDef = getList.Find(p => p.type == type && p.id == id);
            if (getDef == null)
            {
                getDef = new AwardInfoDefinition() { type = type, id = id };
                getList.Add(getDef);
            }
            getDef.count += (int)count;
        }
        /// <summary>
        /// Empty because the widget setup is done in Awake and the data is set in Init.
        /// </summary>
        public override void Start()
        {
        }
    }
}
