/*
 * Shows one gem hole of an equipment part, either as a filled gem with level, attributes and
 * upgrade/remove buttons or as an empty hole that is locked or open. Awake caches the child
 * objects once. Init stores the hero, part, hole index, gem and equipment, then switches between
 * the two views; Refresh fills the gem view. The click handlers read those stored fields to decide
 * whether to open the select, upgrade or remove panels, call FairArenaManager directly, or show a
 * tip.
 */
using UnityEngine;
using System.Collections.Generic;
using Dalnoro.Hotfix;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Defined;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.Utils;
using Dalnoro.App.Utils;
using Dalnoro.App.FairArena;

namespace Dalnoro.Module
{
    public class EquipSwitchGemstoneItem : IGameHotFixItemInterface
    {
        private GameObject _no;
        private GameObject _addButton;
        private GameObject _lock;
        private GameObject _gemstone;
        private CommonIcon _icon;
        private UILabel _nameLabel;
        private UILabel _levelLabel;
        private GameObject _maxFlag;
        /// <summary>
        /// Each child of Attr is a name label with a ValueLabel child; _nameList and _valueList are
        /// filled together, so index i in both refers to the same attribute row.
        /// </summary>
        private List<UILabel> _nameList = new List<UILabel>();
        private List<UILabel> _valueList = new List<UILabel>();
        private UIGrid _grid;
        private GameObject _upButton;
        private GameObject _putButton;
        private EquipGemstoneInfo _info;
        private HeroInfo _heroInfo;
        private EquipInfo _equipInfo;
        private byte _part;
        /// <summary>
        /// Set by SetOpen; OnAddClick reads it to decide between the select panel and the locked
        /// tip.
        /// </summary>
        private bool _isOpen;
        private int _index;
        public override void Awake()
        {
            _no = transform.Find("No").gameObject;
            _addButton = _no.transform.Find("AddButton").gameObject;
            _lock = _no.transform.Find("Lock").gameObject;
            _gemstone = transform.Find("Gemstone").gameObject;
            _nameLabel = _gemstone.transform.Find("NameLabel").GetComponent<UILabel>();
            _levelLabel = _gemstone.transform.Find("LevelLabel").GetComponent<UILabel>();
            _maxFlag = _gemstone.transform.Find("MaxFlag").gameObject;
            var attrTransform = _gemstone.transform.Find("Attr");
            for (int i = 0; i < attrTransform.childCount; i++)
            {
                var attrTran = attrTransform.GetChild(i);
                var nameLabel = attrTran.GetComponent<UILabel>();
                _nameList.Add(nameLabel);
                _valueList.Add(nameLabel.transform.Find("ValueLabel").GetComponent<UILabel>());
            }
            _grid = _gemstone.transform.Find("Grid").GetComponent<UIGrid>();
            _upButton = _grid.transform.Find("UpButton").gameObject;
            _putButton = _grid.transform.Find("PutButton").gameObject;
        }
        /// <summary>
        /// A hole holding a gem is always shown open, whatever isOpen says; isOpen only matters for
        /// empty holes.
        /// </summary>
        public void Init(HeroInfo heroInfo, byte part, int index, EquipGemstoneInfo info, bool isOpen, EquipInfo equipInfo)
        {
            _index = index;
            _heroInfo = heroInfo;
            _info = info;
            _part = part;
            _equipInfo = equipInfo;
            if (_info != null)
            {
                _gemstone.SetActive(true);
                _no.SetActive(false);
                Refresh();
                SetOpen(true);
            }
            else
            {
                _gemstone.SetActive(false);
                _no.SetActive(true);
                SetOpen(isOpen);
            }
        }
        /// <summary>
        /// Called only when _info is set. It lays out the level, max flag, buttons, name, icon and
        /// up to two attribute rows for the current gem.
        /// </summary>
        private void Refresh()
        {
            // The icon component is created once at 60x60 and reused for later gems in this row.
            if (_icon == null)
            {
                _icon = AssetManager.AddUIComponent<CommonIcon>(_gemstone.transform.Find("Icon").gameObject);
                _icon.SetSize(60, 60, false);
            }
            _levelLabel.text = "Lv." + _info.level;
            _maxFlag.SetActive(_info.isMax);
            bool isOther = HotHeroMainPanel.IsOtherHero(_heroInfo);
            // This arena-mode button state is kept for the player's own hero; for another
            // player's hero the isOther check below hides both buttons.
            if (_heroInfo.passHotData.ContainsKey("FairArena"))
            {
                _upButton.SetActive(false);
                _putButton.SetActive(true);
            }
            if (isOther)
            {
                _upButton.SetActive(false);
                _putButton.SetActive(false);
            }
            else if (!_heroInfo.passHotData.ContainsKey("FairArena"))
            {
                // For the player's own hero outside arena mode, upgrade is offered only while the
                // gem is below max and the hero has reached gemOpenLevel; remove is always
                // offered.
                _upButton.SetActive(!_info.isMax && _heroInfo.level >= HotProjectDefined.gemOpenLevel);
                _putButton.SetActive(true);
            }
            // The grid is laid out again after toggling buttons so that only the visible ones are
            // spaced.
            _grid.Reposition();
            var itemDefinition = ItemDefined.GetInstance().GetItemDefinition(_info.id);
            _nameLabel.text = itemDefinition.name;
            _icon.Init(2, itemDefinition as BasePropertyDefinition);
            var definition = _info.def;
            // With no gem definition, the attribute labels keep whatever text they held before.
            if (definition != null)
            {
                if (_nameList.Count > 0)
                {
                    SetAttr(_nameList[0], _valueList[0], definition.baseAttr, definition.baseValue);
                }
                if (_nameList.Count > 1)
                {
                    // Row 0 shows the base attribute and row 1 the camp-bonus attribute; any
                    // further rows are hidden.
                    SetAttr(_nameList[1], _valueList[1], definition.exCampAttr, definition.exCampValue, definition.exCamp);
                }
                for (int i = 2; i < _nameList.Count; i++)
                {
                    _nameList[i].gameObject.SetActive(false);
                }
            }
        }
        /// <summary>
        /// An empty attribute type hides the row. If the type has no definition, the row is shown
        /// but its texts are left unchanged.
        /// </summary>
        private void SetAttr(UILabel nameLabel, UILabel valueLabel, string type, double value, byte camp = 0)
        {
            if (string.IsNullOrEmpty(type))
            {
                nameLabel.gameObject.SetActive(false);
                return;
            }
            nameLabel.gameObject.SetActive(true);
            AttributeDefinition attributeDefinition = AttributeDefined.GetInstance().GetAttributeDefinition(type);
            if (attributeDefinition != null)
            {
                nameLabel.text = attributeDefinition.typeName;
                // A camp bonus is shown as "+value(camp name)", and both labels are grayed when
                // the hero's camp differs from the bonus camp. With camp 0 the value is simply
                // prefixed with "+".
                if (camp != 0)
                {
                    string valueText = string.Format("+{0}({1})", AttributeDefined.GetInstance().GetShowValue(attributeDefinition, value), UnitCamp.GetName(camp));
                    if (_heroInfo.definition.camp == camp)
                    {
                        valueLabel.text = valueText;
                    }
                    else
                    {
                        valueLabel.text = GetGray(valueText);
                        nameLabel.text = GetGray(nameLabel.text);
                    }
                }
                else
                {
                    valueLabel.text = "+" + AttributeDefined.GetInstance().GetShowValue(attributeDefinition, value);
                }
            }
        }
        /// <summary>
        /// Wraps text in NGUI bracket markup with the hex color 999999, closed by two [-] tags.
        /// </summary>
        private string GetGray(string text)
        {
            return "[C][999999]" + text + "[-][-]";
        }
        /// <summary>
        /// The lock and add button are mutually exclusive: exactly one shows.
        /// </summary>
        public void SetOpen(bool isOpen)
        {
            _isOpen = isOpen;
            _lock.SetActive(!_isOpen);
            _addButton.SetActive(isOpen);
        }
        public override void OnDestory()
        {
        }
        public override void OnDisable()
        {
            UIEventListener.Get(_no).onClick -= OnAddClick;
            UIEventListener.Get(_upButton).onClick -= OnUpClick;
            UIEventListener.Get(_putButton).onClick -= OnPutClick;
        }
        public override void OnEnable()
        {
            // Clicks anywhere on the empty-hole object, not only on the add button, go to
            // OnAddClick.
            UIEventListener.Get(_no).onClick += OnAddClick;
            UIEventListener.Get(_upButton).onClick += OnUpClick;
            UIEventListener.Get(_putButton).onClick += OnPutClick;
        }
        /// <summary>
        /// In arena mode, the gem in this part and hole is changed directly through
        /// FairArenaManager with 0 as the gem argument and no panel opens. Otherwise, the remove
        /// panel receives hero, gem, part and hole index.
        /// </summary>
        void OnPutClick(GameObject go)
        {
            if (_info != null)
            {
                if (_heroInfo.passHotData.ContainsKey("FairArena"))
                {
                    FairArenaManager.SetHeroGemStone(_heroInfo, (byte)_part, (uint)_index, 0);
                }
                else
                {
                    UIManager.ShowModule(HotfixUIModuleName.GemstonePutPanel, new object[] { _heroInfo, _info, _part, _index });
                }
            }
        }
        /// <summary>
        /// The level check runs before the upgrade panel opens; the panel also receives the
        /// equipment.
        /// </summary>
        void OnUpClick(GameObject go)
        {
            if (_info != null)
            {
                if (_heroInfo.level < HotProjectDefined.gemOpenLevel)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("英雄等级不足"), 1f);
                    return;
                }
                UIManager.ShowModule(HotfixUIModuleName.GemstoneUpPanel, new object[] { _heroInfo, _info, _part, _index, _equipInfo });
            }
        }
        /// <summary>
        /// Acts only on an empty hole. Arena and normal heroes get the same checks in the same
        /// order: hero level first, then whether the hole is open.
        /// </summary>
        void OnAddClick(GameObject go)
        {
            if (_info == null)
            {
                if (_heroInfo.passHotData.ContainsKey("FairArena"))
                {
                    if (_heroInfo.level < HotProjectDefined.gemOpenLevel)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("英雄等级不足"), 1f);
                    }
                    else
                    {
                        if (_isOpen)
                        {
                            UIManager.ShowModule(HotfixUIModuleName.GemstoneSelectPanel, new object[] { _heroInfo, _part, _index });
                        }
                        else
                        {
                            UIManager.ShowFloatTips(LangDefined.GetText("未开启"), 1f);
                        }
                    }
                }
                else
                {
                    if (_heroInfo.level < HotProjectDefined.gemOpenLevel)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("英雄等级不足"), 1f);
                    }
                    else
                    {
                        if (_isOpen)
                        {
                            UIManager.ShowModule(HotfixUIModuleName.GemstoneSelectPanel, new object[] { _heroInfo, _part, _index });
                        }
                        else
                        {
                            UIManager.ShowFloatTips(LangDefined.GetText("未开启"), 1f);
                        }
                    }
                }
            }
        }
        public override void Start()
        {
        }
    }
}
