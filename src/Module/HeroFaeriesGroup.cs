/*
 * Shows one hero's faeries as a scrollable list beside a detail pane for the selected faerie, with
 * buttons to wear, remove, level up and break through. Init builds the scroll view once through
 * InitSv and sorts all faeries, putting the ones this hero wears first. It then picks a selection
 * and fills the pane through RefreshInfo, which in turn fills the skill and attribute rows. The
 * static selectUid is shared with HeroFaeriesGroupItem cells so each cell can draw its own
 * highlight. OnEnable and OnDisable attach and detach the button and FaeriesManager handlers,
 * which refresh the pane and the list after wear, remove, level-up and breakthrough.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App.Cache;
using Dalnoro.App.Faeries;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroFaeriesGroup : IGameHotFixItemInterface
    {
        /// <summary>
        /// Uid of the faerie shown in the pane; 0 means none. It is static so list cells can read
        /// it when they redraw, and Init resets it to 0 before it picks a new selection.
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
        /// <summary>
        /// _attrLabels and _valueLabels are filled in step in Awake, so index i of one always pairs
        /// with index i of the other.
        /// </summary>
        List<UILabel> _attrLabels = new List<UILabel>();
        List<UILabel> _valueLabels = new List<UILabel>();
        GameObject _skill;
        IconLoad _skillIcon;
        UILabel _skillNameLabel;
        UILabel _skillDesLabel;
        GameObject _info;

        HotfixCurrencyLoopScrollView _sv;
        public GameObject HeroFaeriesGroupItem;

        HeroInfo _heroInfo;
        FaeriesInfo _faeriesInfo;

        /// <summary>
        /// Looks up the fixed child hierarchy by name, and a missing child throws here, so renaming
        /// a node in the prefab means changing its path here too.
        /// </summary>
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
            // Each child of the Attr grid is one attribute row and must own a ValueLabel child;
            // the row count caps how many attributes RefreshAttr can show.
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
        /// Builds the scroll view only on the first call, so Init can call it every time. Cell size
        /// and items per line come from the Grid child's UIGrid when it has one, else a 100 by 100
        /// cell with 3 per line. HeroFaeriesGroupItem must be set before this runs, because it is
        /// passed to ConfigScrollView as the item object.
        /// </summary>
        public void InitSv()
        {
            if (_sv == null)
            {
                _sv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
                _sv.isImmediately = true;
                _sv.immediatelyNum = 12;
                UIGrid grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
                if (grid != null)
                {
                    _sv.ConfigScrollView(HeroFaeriesGroupItem, ArrangeDirection.MiddleVertical, grid.cellWidth, grid.cellHeight, 0, grid.maxPerLine, false);
                }
                else
                {
                    _sv.ConfigScrollView(HeroFaeriesGroupItem, ArrangeDirection.MiddleVertical, 100, 100, 0, 3, false);
                }
                // Subscribed here as well as in OnEnable; OnEnable removes the handler before
                // adding it, so it stays attached once.
                _sv.OnItemSelectEvent += OnItemSelectEvent;

                _sv.GetComponent<UIPanel>().addOrder = 7;
                // One depth above the enclosing panel so the list draws over this view.
                _sv.GetComponent<UIPanel>().depth = gameObject.GetComponentInParent<UIPanel>().depth + 1;
            }
        }

        /// <summary>
        /// Resets the selection, then rebuilds the list. Faeries worn by this hero are inserted at
        /// index 0 and the rest are appended in sort order. The selection is the last faerie in
        /// sort order that this hero wears, else the first faerie in sort order. Example: sorted
        /// [A, B, C] with B worn by the hero gives the list [B, A, C] and selects B; with none worn
        /// it gives [A, B, C] and selects A.
        /// </summary>
        public void Init(HeroInfo hInfo)
        {
            _heroInfo = hInfo;
            InitSv();

            _faeriesInfo = null;
            selectUid = 0;

            var allFaeries = FaeriesManager.list;
            // Orders faeries by FaeriesSort before the cells are built, so each group follows
            // quality, phase, level and id.
            allFaeries.Sort(FaeriesSort);

            var nlist = new List<HotfixCurrencyLoopBaseInfo>();
            for (int i = 0; i < allFaeries.Count; i++)
            {
                HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                info.hotfixExtendedDict = new Dictionary<string, object>();
                var faerie = allFaeries[i];
                // Each cell finds its FaeriesInfo under the "info" key, which
                // HeroFaeriesGroupItem.Init also reads; the uid lets OnItemSelectEvent find the
                // cell again through GetItem.
                info.hotfixExtendedDict["info"] = faerie;
                info.uid = faerie.uid;

                if (faerie.heroUid == _heroInfo.uid)
                {
                    nlist.Insert(0, info);
                    _faeriesInfo = faerie;
                }
                else
                {
                    if (_faeriesInfo == null)
                    {
                        _faeriesInfo = faerie;
                    }
                    nlist.Add(info);
                }
            }

            // With no faeries at all the detail pane is hidden and selectUid stays 0.
            if (_faeriesInfo == null)
            {
                _info.SetActive(false);
            }
            else
            {
                _info.SetActive(true);
                selectUid = _faeriesInfo.uid;
                RefreshInfo();
            }

            // selectUid is set before the list is filled, and cells read it when they draw.
            _sv.Init(nlist, -1, false);
            _noLabel.gameObject.SetActive(nlist.Count <= 0);
        }

        /// <summary>
        /// Rebuilds the cells in the same order as Init but keeps the current selection, picking
        /// one only when none exists. It leaves the pane alone, which is why OnBreach calls
        /// RefreshInfo itself.
        /// </summary>
        void RefreshList()
        {
            var allFaeries = FaeriesManager.list;
            allFaeries.Sort(FaeriesSort);

            var nlist = new List<HotfixCurrencyLoopBaseInfo>();
            for (int i = 0; i < allFaeries.Count; i++)
            {
                HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                info.hotfixExtendedDict = new Dictionary<string, object>();
                var faerie = allFaeries[i];
                info.hotfixExtendedDict["info"] = faerie;
                info.uid = faerie.uid;

                if (faerie.heroUid == _heroInfo.uid)
                {
                    nlist.Insert(0, info);
                    if (_faeriesInfo == null)
                    {
                        _faeriesInfo = faerie;
                    }
                }
                else
                {
                    if (_faeriesInfo == null)
                    {
                        _faeriesInfo = faerie;
                    }
                    nlist.Add(info);
                }
            }

            _sv.Init(nlist, -1, false);
            _noLabel.gameObject.SetActive(nlist.Count <= 0);
        }

        /// <summary>
        /// Fills the pane from _faeriesInfo and does nothing when it is null. The wear buttons
        /// follow heroUid: equal to this hero shows remove plus the worn text, another nonzero uid
        /// shows who wears it (or an error text if that hero is not found), and 0 shows only the
        /// wear button.
        /// </summary>
        void RefreshInfo()
        {
            if (_faeriesInfo != null)
            {
                _nameLabel.text = _faeriesInfo.def.name;
                _levelLabel.text = "Lv." + _faeriesInfo.level;

                if (_faeriesInfo.heroUid == _heroInfo.uid)
                {
                    _wearUpButton.SetActive(false);
                    _wearDownButton.SetActive(true);
                    _wearedLabel.gameObject.SetActive(true);
                    _wearedLabel.text = LangDefined.GetText("已装备");
                }
                else if (_faeriesInfo.heroUid != 0)
                {
                    _wearUpButton.SetActive(false);
                    _wearDownButton.SetActive(false);
                    _wearedLabel.gameObject.SetActive(true);
                    HeroInfo hInfo = HeroManager.GetInfoByUid(_faeriesInfo.heroUid);
                    _wearedLabel.text = hInfo != null ? string.Format(LangDefined.GetText("{0}装备"), hInfo.name) : LangDefined.GetText("装备信息错误");
                }
                else
                {
                    _wearUpButton.SetActive(true);
                    _wearDownButton.SetActive(false);
                    _wearedLabel.gameObject.SetActive(false);
                }

                // The action button depends on the next phase. If an advance definition exists for
                // phase + 1 and the level has reached its advanceLevel, the button becomes
                // breakthrough. Otherwise it becomes level-up when an exp definition exists for
                // level + 1, and stays hidden when neither applies. Example: phase 2, level 40 and
                // a phase-3 advanceLevel of 40 give breakthrough; at level 39 it gives level-up if
                // level 40 has an exp entry.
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

                // Lays out the button grid again now that buttons have been shown or hidden.
                _buttonContainer.Reposition();

                // Skill and attributes use the current phase's definition _faeriesInfo.adDef, not
                // the phase + 1 definition looked up above.
                RefreshSkill(_faeriesInfo.adDef);
                RefreshAttr(_faeriesInfo.adDef, _faeriesInfo.level);
            }
        }

        /// <summary>
        /// An addSkill of 0 hides the skill block. Otherwise the icon, the name with its level and
        /// the description are set only when both the skill definition and its description
        /// definition are found.
        /// </summary>
        void RefreshSkill(FaeriesAdvancedDefinition adDef)
        {
            if (adDef.addSkill != 0)
            {
                _skill.SetActive(true);
                SkillDefinition sDef = SkillDefined.GetInstance().GetSkillDefinition(adDef.addSkill, 0);
                SkillDesDefintion desDef = SkillDesDefined.GetInstance().GetSkillDesDefintion(adDef.addSkill);
                if (sDef != null && desDef != null)
                {
                    _skillIcon.Init("Icon/Skill", sDef.iconId);
                    _skillNameLabel.text = sDef.name + " Lv." + sDef.level;
                    _skillDesLabel.text = desDef.des;
                }
            }
            else
            {
                _skill.SetActive(false);
            }
        }

        /// <summary>
        /// Gathers attributes from three sources: base values grown by level, then flat adds from
        /// the current phase, both merged in dict, then extra attributes that go straight to
        /// labels. Rows are filled in that order until the labels run out; later entries are
        /// dropped and unused rows are hidden.
        /// </summary>
        void RefreshAttr(FaeriesAdvancedDefinition adDef, uint lv)
        {
            // Growth starts from level 1, so level n adds n - 1 growth steps; level 0 is kept at 0
            // so the uint does not wrap.
            if (lv > 0)
            {
                lv -= 1;
            }

            FaeriesDefinition fDef = _faeriesInfo.def;
            int attrCount = 0;
            Dictionary<AttributeDefinition, double> dict = new Dictionary<AttributeDefinition, double>();
            if (fDef.baseAttr != null && fDef.baseAttrValue != null && fDef.baseAttrGrow != null)
            {
                // Only indexes present in all three arrays are used, so arrays of different
                // lengths are cut to the shortest.
                attrCount = Math.Min(fDef.baseAttr.Length, fDef.baseAttrValue.Length);
                attrCount = Math.Min(attrCount, fDef.baseAttrGrow.Length);
            }
            for (int i = 0; i < attrCount; i++)
            {
                AttributeDefinition aDef = AttributeDefined.GetInstance().GetAttributeDefinition(fDef.baseAttr[i]);
                if (aDef != null)
                {
                    // Example: base 100, growth 5 and level 10 give 100 + 9 * 5 = 145.
                    double value = fDef.baseAttrValue[i] + lv * fDef.baseAttrGrow[i];
                    ParseAddAttributeValue(dict, aDef, value);
                }
            }

            attrCount = 0;
            if (adDef.addAttr != null && adDef.addAttrValue != null)
            {
                attrCount = Math.Min(adDef.addAttr.Length, adDef.addAttrValue.Length);
            }
            for (int i = 0; i < attrCount; i++)
            {
                AttributeDefinition aDef = AttributeDefined.GetInstance().GetAttributeDefinition(adDef.addAttr[i]);
                if (aDef != null)
                {
                    double value = adDef.addAttrValue[i];
                    ParseAddAttributeValue(dict, aDef, value);
                }
            }

            int nIndex = 0;
            foreach (var pair in dict)
            {
                if (_attrLabels.Count > nIndex)
                {
                    _attrLabels[nIndex].gameObject.SetActive(true);
                    _attrLabels[nIndex].text = pair.Key.typeName;
                    // Attributes with a baseType are stored as factors (1 + rate), so 1 is taken
                    // off again for display.
                    _valueLabels[nIndex].text = AttributeDefined.GetInstance().GetShowValue(pair.Key,
                        string.IsNullOrEmpty(pair.Key.baseType) ? pair.Value : pair.Value - 1);
                    nIndex++;
                }
            }

            // Extra attributes are shown only when this description is not empty. Each row's name
            // carries the description in parentheses, and the row is grayed when IsCanFaeriesEx
            // returns false for this hero.
            var exDes = HotfixHeroUtil.FaeriesExDes(adDef);

            if (!string.IsNullOrEmpty(exDes))
            {
                bool canEx = HotfixHeroUtil.IsCanFaeriesEx(adDef, _heroInfo);
                attrCount = 0;
                if (adDef.exAttr != null && adDef.exAttrValue != null)
                {
                    attrCount = Math.Min(adDef.exAttr.Length, adDef.exAttrValue.Length);
                }
                for (int i = 0; i < attrCount; i++)
                {
                    AttributeDefinition aDef = AttributeDefined.GetInstance().GetAttributeDefinition(adDef.exAttr[i]);
                    // Extra attributes bypass dict, so they are never merged with base or phase
                    // values of the same type.
                    if (aDef != null && _attrLabels.Count > nIndex)
                    {
                        double value = adDef.exAttrValue[i];
                        _attrLabels[nIndex].gameObject.SetActive(true);
                        string name = string.Format("{0}({1})", aDef.typeName, exDes);
                        string showValue = AttributeDefined.GetInstance().GetShowValue(aDef, value);
                        if (canEx)
                        {
                            _attrLabels[nIndex].text = name;
                            _valueLabels[nIndex].text = showValue;
                        }
                        else
                        {
                            _attrLabels[nIndex].text = GetGray(name);
                            _valueLabels[nIndex].text = GetGray(showValue);
                        }
                        nIndex++;
                    }
                }
            }

            // Hides rows left over from a faerie that showed more attributes.
            for (int i = nIndex; i < _attrLabels.Count; i++)
            {
                _attrLabels[i].gameObject.SetActive(false);
            }

            _attrGrid.Reposition();
        }

        /// <summary>
        /// Attributes with a baseType combine by multiplying factors; all others are added.
        /// Example: rates 0.1 and 0.2 on a baseType attribute give 1.1 * 1.2 = 1.32, shown as 0.32,
        /// while flat values 10 and 5 give 15. A null attrDef is ignored.
        /// </summary>
        void ParseAddAttributeValue(Dictionary<AttributeDefinition, double> dict, AttributeDefinition attrDef, double value)
        {
            if (attrDef != null)
            {
                if (!string.IsNullOrEmpty(attrDef.baseType))
                {
                    if (dict.ContainsKey(attrDef))
                    {
                        dict[attrDef] *= (1 + value);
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
        /// Wraps the text in the label's inline color markup so it renders in gray.
        /// </summary>
        string GetGray(string text)
        {
            return "[C][999999]" + text + "[-][-]";
        }

        /// <summary>
        /// Orders by quality descending, then phase descending, then level descending, then
        /// faeriesId ascending, and returns 0 only when all four match. Example: two faeries of
        /// equal quality and phase at levels 30 and 20 put the level 30 one first.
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
            else
            {
                if (y.phase > x.phase)
                {
                    return 1;
                }
                else if (y.phase < x.phase)
                {
                    return -1;
                }

                if (y.level > x.level)
                {
                    return 1;
                }
                else if (y.level < x.level)
                {
                    return -1;
                }
                else
                {
                    if (y.faeriesId < x.faeriesId)
                    {
                        return 1;
                    }
                    else if (y.faeriesId > x.faeriesId)
                    {
                        return -1;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Detaches every handler attached in OnEnable, so a hidden view no longer refreshes from
        /// manager events.
        /// </summary>
        public override void OnDisable()
        {
            if (_sv != null)
            {
                _sv.OnItemSelectEvent -= OnItemSelectEvent;
            }
            UIEventListener.Get(_upButton).onClick -= OnUpClick;
            UIEventListener.Get(_wearUpButton).onClick -= OnWearUpClick;
            UIEventListener.Get(_wearDownButton).onClick -= OnWearDownClick;
            FaeriesManager.OnBreach -= OnBreach;
            FaeriesManager.OnLevelUp -= OnLevelUp;
            FaeriesManager.OnWear -= OnWear;
            FaeriesManager.OnPut -= OnPut;
        }

        public override void OnEnable()
        {
            // Removing first keeps a single subscription even though InitSv also subscribes.
            if (_sv != null)
            {
                _sv.OnItemSelectEvent -= OnItemSelectEvent;
                _sv.OnItemSelectEvent += OnItemSelectEvent;
            }
            UIEventListener.Get(_upButton).onClick += OnUpClick;
            UIEventListener.Get(_wearUpButton).onClick += OnWearUpClick;
            UIEventListener.Get(_wearDownButton).onClick += OnWearDownClick;
            FaeriesManager.OnBreach += OnBreach;
            FaeriesManager.OnLevelUp += OnLevelUp;
            FaeriesManager.OnWear += OnWear;
            FaeriesManager.OnPut += OnPut;
        }

        /// <summary>
        /// Wear and remove change which cells show the worn marker, so the cells are redrawn along
        /// with the pane.
        /// </summary>
        void OnPut(uint arg1, uint arg2)
        {
            RefreshInfo();
            _sv.UpdateAllItem();
        }

        void OnWear(uint arg1, uint arg2)
        {
            RefreshInfo();
            _sv.UpdateAllItem();
        }

        /// <summary>
        /// Cells handle level-up through their own subscription, so only the pane refreshes here.
        /// </summary>
        void OnLevelUp(FaeriesInfo obj)
        {
            RefreshInfo();
        }

        /// <summary>
        /// A breakthrough changes phase, which is a sort key, so the list is rebuilt and reordered.
        /// </summary>
        void OnBreach(FaeriesInfo obj)
        {
            RefreshInfo();
            RefreshList();
        }

        /// <summary>
        /// Acts only when the selected faerie is worn by this hero, the same case in which
        /// RefreshInfo shows this button.
        /// </summary>
        void OnWearDownClick(GameObject go)
        {
            if (_faeriesInfo.heroUid == _heroInfo.uid)
            {
                FaeriesManager.ReqPut(_heroInfo, _faeriesInfo);
            }
        }

        /// <summary>
        /// Acts only when no hero wears the faerie, matching when RefreshInfo shows the wear
        /// button.
        /// </summary>
        void OnWearUpClick(GameObject go)
        {
            if (_faeriesInfo.heroUid == 0)
            {
                FaeriesManager.ReqWear(_heroInfo, _faeriesInfo);
            }
        }

        /// <summary>
        /// Uses the same test as RefreshInfo to choose between the breakthrough panel and the
        /// level-up panel, so the panel opened matches the button label.
        /// </summary>
        void OnUpClick(GameObject go)
        {
            FaeriesDefinition fDef = _faeriesInfo.def;
            FaeriesAdvancedDefinition adDef = FaeriesDefined.GetInstance().GetAdvancedDef(_faeriesInfo.faeriesId, (byte)(_faeriesInfo.phase + 1));
            if (adDef != null && _faeriesInfo.level >= adDef.advanceLevel)
            {
                UIManager.ShowModule(HotfixUIModuleName.FaeriesBreachPanel, _faeriesInfo);
            }
            else
            {
                if (FaeriesDefined.GetInstance().GetExpDef(fDef.quality, _faeriesInfo.level + 1) != null)
                {
                    UIManager.ShowModule(HotfixUIModuleName.FaeriesUpPanel, _faeriesInfo);
                }
            }
        }

        /// <summary>
        /// Ignores clicks on the faerie that is already selected. Otherwise it clears the highlight
        /// on the previous cell if GetItem still returns it, stores the new uid in selectUid and
        /// refreshes the pane. A cell that GetItem does not return reads selectUid when it next
        /// draws.
        /// </summary>
        void OnItemSelectEvent(GameObject go, bool arg2)
        {
            HotfixCurrencyLoopBaseItem item = go.GetComponent<HotfixCurrencyLoopBaseItem>();
            if (item != null && item.panel is HeroFaeriesGroupItem)
            {
                HeroFaeriesGroupItem hfgi = item.panel as HeroFaeriesGroupItem;
                if (hfgi.faeriesInfo.uid != HeroFaeriesGroup.selectUid)
                {
                    if (HeroFaeriesGroup.selectUid != 0)
                    {
                        HotfixCurrencyLoopBaseItem lastItem = _sv.GetItem(HeroFaeriesGroup.selectUid);
                        if (lastItem != null)
                        {
                            (lastItem.panel as HeroFaeriesGroupItem).Select(false);
                        }
                    }

                    _faeriesInfo = hfgi.faeriesInfo;
                    HeroFaeriesGroup.selectUid = _faeriesInfo.uid;
                    hfgi.Select(true);
                    RefreshInfo();
                }
            }
        }

        public override void Start()
        {
        }
    }
}
