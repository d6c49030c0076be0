/*
 * Shows a fair-arena view of every faery definition for one hero. RefreshSv builds a FaeriesInfo
 * entry per definition, at the last level and phase its definition lists hold, and loads them into
 * a looping scroll view with the hero's current faery first. It then picks a selection, and
 * RefreshInfo fills the detail panel, with RefreshSkill and RefreshAttr filling the skill and
 * attribute rows. Init must follow Awake, since every refresh reads _heroInfo and the widgets
 * Awake caches. While enabled, taps update the selection through OnItemSelectEvent, and
 * FairArenaManager's OnFaeiresChange event triggers a full rebuild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalnoro.Defined;
using UnityEngine;

using Dalnoro.App.Faeries;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Dalnoro.App.Property;
using Dalnoro.App.FairArena;
using Dalnoro.App.Util;

namespace Dalnoro.Module
{
    public class FairArenaHeroFaeriesGroup: IGameHotFixItemInterface
    {
        /// <summary>
        /// Parallel lists filled in Awake, one entry per child of the Attr grid: _valueLabels[i] is
        /// the ValueLabel child of _attrLabels[i], so both are always indexed together.
        /// </summary>
        List<UILabel> _attrLabels = new List<UILabel>();
        List<UILabel> _valueLabels = new List<UILabel>();
        /// <summary>
        /// Uid of the highlighted entry, 0 meaning none; it is static, so every instance of this
        /// class shares it.
        /// </summary>
        public static uint selectUid;

        UILabel _nameLabel;
        UILabel _noLabel;
        UILabel _levelLabel;
        UIGrid _attrGrid;
        UIGrid _buttonContainer;
        GameObject _upButton;
        UILabel _upLabel;
        GameObject _wearUpButton;
        GameObject _wearDownButton;
        UILabel _wearedLabel;

        GameObject _skill;
        IconLoad _skillIcon;
        UILabel _skillNameLabel;
        UILabel _skillDesLabel;
        GameObject _info;
        HotfixCurrencyLoopScrollView _sv;
        /// <summary>
        /// Item template handed to ConfigScrollView in InitSv, so it must be assigned before Init
        /// runs.
        /// </summary>
        public GameObject FairHeroFaeriesGroupItem;

        /// <summary>
        /// _heroInfo is set by Init; _faeriesInfo is the entry RefreshInfo shows, and null hides
        /// the detail panel.
        /// </summary>
        HeroInfo _heroInfo;
        FaeriesInfo _faeriesInfo;

        public override void Awake()
        {
            _noLabel = transform.Find("NoLabel").GetComponent<UILabel>();
            _info = transform.Find("Info").gameObject;

            _nameLabel = _info.transform.Find("NameLabel").GetComponent<UILabel>();
            _levelLabel = _info.transform.Find("LevelLabel").GetComponent<UILabel>();

            _skill = _info.transform.Find("Skill").gameObject;
            _skillIcon = _skill.transform.Find("Icon").AddComponent<IconLoad>();
            _skillNameLabel = _skill.transform.Find("NameLabel").GetComponent<UILabel>();
            _skillDesLabel = _skill.transform.Find("DesLabel").GetComponent<UILabel>();

            _attrGrid = _info.transform.Find("Attr").GetComponent<UIGrid>();
            for (int i = 0; i < _attrGrid.transform.childCount; i++)
            {
                UILabel label = _attrGrid.transform.GetChild(i).GetComponent<UILabel>();
                _attrLabels.Add(label);
                _valueLabels.Add(label.transform.Find("ValueLabel").GetComponent<UILabel>());
            }

            _buttonContainer = _info.transform.Find("ButtonContainer").GetComponent<UIGrid>();
            _upButton = _buttonContainer.transform.Find("UpButton").gameObject;
            _upLabel = _upButton.transform.Find("UpLabel").GetComponent<UILabel>();
            _wearUpButton = _buttonContainer.transform.Find("WearUpButton").gameObject;
            _wearDownButton = _buttonContainer.transform.Find("WearDownButton").gameObject;
            _wearedLabel = _buttonContainer.transform.Find("WearedLabel").GetComponent<UILabel>();
        }

        /// <summary>
        /// Clearing the selection before RefreshSv lets its first unworn entry become the default;
        /// RefreshInfo must come after RefreshSv because it reads the selection RefreshSv picks.
        /// </summary>
        public void Init(HeroInfo hInfo)
        {
            _heroInfo = hInfo;
            InitSv();
            _faeriesInfo = null;
            RefreshSv();
            RefreshInfo();
        }

        void RefreshSv()
        {
            // Definition id the arena records for this hero; the entry with this id is marked as
            // worn through its heroUid.
            uint faeriesId = FairArenaManager.GetFairFaeriesId(_heroInfo);
            List<FaeriesDefinition> fDefList = FaeriesDefined.GetInstance().list;
            List<FaeriesInfo> faeriesList = new List<FaeriesInfo>();
            foreach (FaeriesDefinition fDef in fDefList)
            {
                FaeriesInfo faeriesInfo = new FaeriesInfo();
                // Uid is the definition id offset by 100000 and keys both the scroll-view item and
                // selectUid, e.g. definition 12 gets uid 100012.
                faeriesInfo.uid = 100000 + fDef.id;
                faeriesInfo.faeriesId = fDef.id;

                if(fDef.id == faeriesId)
                {
                    faeriesInfo.heroUid = _heroInfo.uid;
                }

                List<FaeriesExpDefinition> expDefList = FaeriesDefined.GetInstance().GetExpDefList(fDef.quality);
                // Level comes from the last exp definition for the quality and phase from the last
                // advanced definition for the id; an empty list would throw on index -1.
                faeriesInfo.level = expDefList[expDefList.Count - 1].level;

                List<FaeriesAdvancedDefinition> adDefList = FaeriesDefined.GetInstance().GetAdvancedDefList(fDef.id);
                faeriesInfo.phase = adDefList[adDefList.Count - 1].phase;

                faeriesInfo.fairFlag = true;

                faeriesList.Add(faeriesInfo);
            }

            // The worn entry wins and moves to the list front; otherwise the first entry seen is
            // chosen, but only while _faeriesInfo is still null. Example: ids 3, 5, 7 with 5 worn:
            // 3 is chosen first, then 5 replaces it and is inserted at index 0, giving order 5, 3,
            // 7 with 5 selected.
            selectUid = 0;
            List<HotfixCurrencyLoopBaseInfo> loopList = new List<HotfixCurrencyLoopBaseInfo>();
            for (int i = 0; i < faeriesList.Count; i++)
            {
                HotfixCurrencyLoopBaseInfo loopInfo = new HotfixCurrencyLoopBaseInfo();
                loopInfo.hotfixExtendedDict = new Dictionary<string, object>();
                FaeriesInfo fInfo = faeriesList[i];
                loopInfo.hotfixExtendedDict["info"] = fInfo;
                loopInfo.uid = fInfo.uid;

                if (fInfo.heroUid == _heroInfo.uid)
                {
                    loopList.Insert(0, loopInfo);
                    _faeriesInfo = fInfo;
                    selectUid = _faeriesInfo.uid;
                }
                else
                {
                    if (_faeriesInfo == null)
                    {
                        _faeriesInfo = fInfo;
                        selectUid = _faeriesInfo.uid;
                    }
                    loopList.Add(loopInfo);
                }
            }
            _sv.Init(loopList);

            // The empty-state label shows only when there are no faery definitions.
            _noLabel.gameObject.SetActive(loopList.Count <= 0);
        }

        /// <summary>
        /// Builds the scroll view once; later calls do nothing because _sv is then set.
        /// </summary>
        public void InitSv()
        {
            if (_sv == null)
            {
                _sv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
                _sv.isImmediately = true;
                _sv.immediatelyNum = 12;
                // Cell size and items per line come from the Grid child when it has a UIGrid,
                // otherwise 100 by 100 with 3 per line.
                UIGrid grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
                if (grid != null)
                {
                    _sv.ConfigScrollView(FairHeroFaeriesGroupItem, ArrangeDirection.VERTICAL, grid.cellWidth, grid.cellHeight, 0, grid.maxPerLine);
                }
                else
                {
                    _sv.ConfigScrollView(FairHeroFaeriesGroupItem, ArrangeDirection.VERTICAL, 100, 100, 0, 3);
                }
                // OnEnable removes this handler before adding it, so re-enabling never attaches it
                // twice.
                _sv.OnItemSelectEvent += OnItemSelectEvent;

                _sv.GetComponent<UIPanel>().addOrder = 7;
                // Draws the scroll-view panel one depth above the nearest parent panel.
                _sv.GetComponent<UIPanel>().depth = gameObject.GetComponentInParent<UIPanel>().depth + 1;
            }
        }

        private void RefreshInfo()
        {
            if(_faeriesInfo != null)
            {
                _info.SetActive(true);
                _nameLabel.text = _faeriesInfo.def.name;
                _levelLabel.text = "Lv." + _faeriesInfo.level;

                // Three wear states: worn by this hero, worn by another hero (named only when
                // HeroManager finds that uid), or free, the only state that shows the wear-up
                // button.
                if (_faeriesInfo.heroUid == _heroInfo.uid)
                {
                    _wearUpButton.SetActive(false);
                    _wearDownButton.SetActive(false);
                    _wearedLabel.gameObject.SetActive(true);
                    _wearedLabel.text = LangDefined.GetText("已装备");
                }
                else if (_faeriesInfo.heroUid != 0)
                {
                    _wearUpButton.SetActive(false);
                    _wearDownButton.SetActive(false);
                    _wearedLabel.gameObject.SetActive(true);

                    HeroInfo hInfo = HeroManager.GetInfoByUid(_faeriesInfo.heroUid);
                    if (hInfo != null)
                    {
                        _wearedLabel.text = string.Format(LangDefined.GetText("{0}装备"), hInfo.name);
                    }
                    else
                    {
                        _wearedLabel.text = LangDefined.GetText("装备信息错误");
                    }
                }
                else
                {
                    _wearUpButton.SetActive(true);
                    _wearDownButton.SetActive(false);
                    _wearedLabel.gameObject.SetActive(false);
                }

                // Looks up the next phase. The up button shows the breakthrough text when that
                // phase exists and the level has reached its advanceLevel, otherwise the level-up
                // text when an exp definition exists for the next level. If neither holds, it
                // stays hidden. Example: level 40 with advanceLevel 40 gives breakthrough; level
                // 39 with an exp entry for 40 gives level-up.
                FaeriesAdvancedDefinition adDef = FaeriesDefined.GetInstance().GetAdvancedDef(_faeriesInfo.faeriesId, (byte)(_faeriesInfo.phase + 1));
                _upButton.SetActive(false);
                if (adDef != null && _faeriesInfo.level >= adDef.advanceLevel)
                {
                    _upButton.SetActive(true);
                    _upLabel.text = LangDefined.GetText("突 破");
                }
                else
                {
                    if (FaeriesDefined.GetInstance().GetExpDef(_faeriesInfo.def.quality, _faeriesInfo.level + 1) != null)
                    {
                        _upButton.SetActive(true);
                        _upLabel.text = LangDefined.GetText("升 级");
                    }
                }
                // Lays the buttons out again after their visibility changed.
                _buttonContainer.Reposition();


                RefreshSkill(_faeriesInfo.adDef);
                RefreshAttr(_faeriesInfo.adDef, _faeriesInfo.level);
            }
            else
            {
                _info.SetActive(false);
            }
        }

        /// <summary>
        /// The skill block shows only when the advanced definition adds a skill; if either lookup
        /// returns null, the block stays active with its previous icon and text.
        /// </summary>
        void RefreshSkill(FaeriesAdvancedDefinition adDef)
        {
            if(adDef.addSkill != 0)
            {
                _skill.SetActive(true);
                SkillDefinition sDef = SkillDefined.GetInstance().GetSkillDefinition(adDef.addSkill, 0);
                SkillDesDefintion sdDef = SkillDesDefined.GetInstance().GetSkillDesDefintion(adDef.addSkill);
                if(sDef != null && sdDef != null)
                {
                    _skillIcon.Init("Icon/Skill", sDef.iconId);
                    _skillNameLabel.text = sDef.name + " Lv." + sDef.level;
                    _skillDesLabel.text = sdDef.des;
                }
            }
            else
            {
                _skill.SetActive(false);
            }
        }

        /// <summary>
        /// Fills attribute rows in three passes: base attributes scaled by level, then advanced
        /// attributes, both merged per attribute, then exclusive attributes on rows of their own.
        /// </summary>
        void RefreshAttr(FaeriesAdvancedDefinition adDef, uint lv)
        {
            // Level 1 means no growth yet, so growth is multiplied by level minus one; the guard
            // stops the unsigned value wrapping below 0. Example: base 100, grow 5, level 10 gives
            // 100 + 9 * 5 = 145.
            if(lv > 0)
            {
                lv--;
            }

            FaeriesDefinition fDef = _faeriesInfo.def;
            int len = 0;

            Dictionary<AttributeDefinition, double> attrDict = new Dictionary<AttributeDefinition, double>();

            //基础属性
            if (fDef.baseAttr != null && fDef.baseAttrValue != null && fDef.baseAttrGrow != null)
            {
                // Walks only the shortest array, so mismatched lengths drop trailing entries; if
                // any array is null, len stays 0 and the pass is skipped.
                len = Math.Min(fDef.baseAttr.Length, fDef.baseAttrValue.Length);
                len = Math.Min(len, fDef.baseAttrGrow.Length);
            }
            for (int i = 0; i < len; i++)
            {
                AttributeDefinition attrDef = AttributeDefined.GetInstance().GetAttributeDefinition(fDef.baseAttr[i]);
                if(attrDef != null)
                {
                    double value = fDef.baseAttrValue[i] + lv * fDef.baseAttrGrow[i];
                    ParseAddAttributeValue(attrDict, attrDef, value);
                }
            }

            //进阶属性
            len = 0;
            if (adDef.addAttr != null && adDef.addAttrValue != null)
            {
                len = Math.Min(adDef.addAttr.Length, adDef.addAttrValue.Length);
            }
            for (int i = 0; i < len; i++)
            {
                AttributeDefinition attrDef = AttributeDefined.GetInstance().GetAttributeDefinition(adDef.addAttr[i]);
                if (attrDef != null)
                {
                    double value = adDef.addAttrValue[i];
                    ParseAddAttributeValue(attrDict, attrDef, value);
                }
            }



            int attrIndex = 0;
            // Rows follow dictionary enumeration order, and entries beyond the number of label
            // rows are dropped. Multiplicative attributes are stored as a factor, so 1 is
            // subtracted before display.
            foreach (KeyValuePair<AttributeDefinition, double> pair in attrDict)
            {
                if (_attrLabels.Count > attrIndex)
                {
                    _attrLabels[attrIndex].gameObject.SetActive(true);
                    _attrLabels[attrIndex].text = pair.Key.typeName;
                    _valueLabels[attrIndex].text = AttributeDefined.GetInstance().GetShowValue(pair.Key,
                        string.IsNullOrEmpty(pair.Key.baseType) ? pair.Value : pair.Value - 1);
                    attrIndex++;
                }
            }


            //专属
            string exCon = HotfixHeroUtil.FaeriesExDes(adDef);
            // Exclusive rows appear only when HotfixHeroUtil returns a non-empty condition text.
            // That text is appended to each row name, and rows are greyed when IsCanFaeriesEx says
            // the hero does not qualify. Their values are shown raw and never merged into
            // attrDict.
            if(!string.IsNullOrEmpty(exCon))
            {
                bool isCan = HotfixHeroUtil.IsCanFaeriesEx(adDef, _heroInfo);
                
                len = 0;
                //专属属性
                if (adDef.exAttr != null && adDef.exAttrValue != null)
                {
                    len = Math.Min(adDef.exAttr.Length, adDef.exAttrValue.Length);
                }
                for (int i = 0; i < len; i++)
                {
                    AttributeDefinition attrDef = AttributeDefined.GetInstance().GetAttributeDefinition(adDef.exAttr[i]);
                    if (attrDef != null && _attrLabels.Count > attrIndex)
                    {
                        double value = adDef.exAttrValue[i];

                        _attrLabels[attrIndex].gameObject.SetActive(true);

                        string name = string.Format("{0}({1})", attrDef.typeName, exCon);
                        string valueAdd = AttributeDefined.GetInstance().GetShowValue(attrDef,value);
                        if(isCan)
                        {
                            _attrLabels[attrIndex].text = name;
                            _valueLabels[attrIndex].text = valueAdd;
                        }
                        else
                        {
                            _attrLabels[attrIndex].text = GetGray(name);
                            _valueLabels[attrIndex].text = GetGray(valueAdd);
                        }
                        attrIndex++;
                    }
                }
            }


            // Hides rows left over from an earlier selection that had more attributes.
            for (int i = attrIndex; i < _attrLabels.Count; i++)
            {
                _attrLabels[i].gameObject.SetActive(false);
            }


            _attrGrid.Reposition();
        }

        /// <summary>
        /// Attributes with a non-empty baseType are multiplicative: stored as 1 + value and
        /// combined by product, e.g. 0.1 then 0.2 gives 1.1 * 1.2 = 1.32, shown as 0.32. Other
        /// attributes are summed, e.g. 50 then 30 gives 80.
        /// </summary>
        void ParseAddAttributeValue(Dictionary<AttributeDefinition, double> dict, AttributeDefinition attrDef, double value)
        {
            if(attrDef != null)
            {
                if (!string.IsNullOrEmpty(attrDef.baseType))
                {
                    if (dict.ContainsKey(attrDef))
                    {
                        dict[attrDef] *= (1+value);
                    }
                    else
                    {
                        dict.Add(attrDef, value + 1);
                    }
                }
                else
                {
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
        }

        /// <summary>
        /// Wraps text in NGUI colour markup with hex colour 999999, closed by the trailing [-]
        /// tags.
        /// </summary>
        string GetGray(string text)
        {
            return "[C][999999]" + text + "[-][-]";
        }

        /// <summary>
        /// Orders by quality, phase and level, all descending, then by faeriesId ascending, with a
        /// negative result putting x first. Example: quality 5 sorts before quality 4 whatever
        /// their levels.
        /// </summary>
        int FaeriesSort(FaeriesInfo x, FaeriesInfo y)
        {
            if (y.def.quality > x.def.quality)
            {
                return 1;
            }
            else if (y.def.quality < x.def.quality)
            {
                return -1;
            }
            else if (y.phase > x.phase)
            {
                return 1;
            }
            else if (y.phase < x.phase)
            {
                return -1;
            }
            else if (y.level > x.level)
            {
                return 1;
            }
            else if (y.level < x.level)
            {
                return -1;
            }
            else if (y.faeriesId < x.faeriesId)
            {
                return 1;
            }
            else if (y.faeriesId > x.faeriesId)
            {
                return -1;
            }
            return 0;
        }

        public override void OnDestory()
        {

        }

        /// <summary>
        /// Handlers attached here are detached in OnDisable, so taps and arena changes are only
        /// handled while enabled. The button lookups depend on Awake having run.
        /// </summary>
        public override void OnEnable()
        {
            if(_sv != null)
            {
                _sv.OnItemSelectEvent -= OnItemSelectEvent;
                _sv.OnItemSelectEvent += OnItemSelectEvent;
            }

            UIEventListener.Get(_wearUpButton).onClick += OnWearUpClick;
            UIEventListener.Get(_wearDownButton).onClick += OnWearDownClick;
            FairArenaManager.OnFaeiresChange += OnSetFaeires;
        }

        public override void OnDisable()
        {
            if (_sv != null)
            {
                _sv.OnItemSelectEvent -= OnItemSelectEvent;
            }

            UIEventListener.Get(_wearUpButton).onClick -= OnWearUpClick;
            UIEventListener.Get(_wearDownButton).onClick -= OnWearDownClick;
            FairArenaManager.OnFaeiresChange -= OnSetFaeires;
        }

        void OnWearDownClick(GameObject go)
        {
            
        }

        /// <summary>
        /// Asks the arena manager to give this hero the selected faery; the view is rebuilt only if
        /// OnFaeiresChange fires. _faeriesInfo is set here, because the button sits inside the
        /// detail panel, which is hidden when nothing is selected.
        /// </summary>
        void OnWearUpClick(GameObject go)
        {
            FairArenaManager.SetHeroFaeris(_heroInfo, _faeriesInfo.faeriesId);
        }

        public override void Start()
        {

        }

        /// <summary>
        /// Unlike Init, this does not clear _faeriesInfo first, so RefreshSv falls back to the
        /// first entry only when nothing was selected.
        /// </summary>
        void OnSetFaeires()
        {
            RefreshSv();
            RefreshInfo();
        }

        /// <summary>
        /// Ignores taps on the entry already selected. Otherwise it unhighlights the previous item,
        /// if the scroll view still returns one for selectUid, then selects and highlights the
        /// tapped item and refreshes the detail panel.
        /// </summary>
        void OnItemSelectEvent(GameObject go, bool arg2)
        {
            HotfixCurrencyLoopBaseItem item = go.GetComponent<HotfixCurrencyLoopBaseItem>();
            if(item != null)
            {
                if (item.panel is FairHeroFaeriesGroupItem)
                {
                    FairHeroFaeriesGroupItem fItem = item.panel as FairHeroFaeriesGroupItem;

                    if (fItem.faeriesInfo.uid != selectUid)
                    {
                        if(selectUid != 0)
                        {
                            HotfixCurrencyLoopBaseItem citem = _sv.GetItem(selectUid);
                            if(citem != null)
                            {
                                (citem.panel as FairHeroFaeriesGroupItem).Select(false);
                            }
                        }
                        
                        _faeriesInfo = fItem.faeriesInfo;
                        selectUid = _faeriesInfo.uid;
                        fItem.Select(true);

                        RefreshInfo();
                    }
                }
            }
        }
    }
}
