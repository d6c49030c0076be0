/*
 * Shows the details of one socketed gemstone, what is listed as given back, and a cost for the put
 * action. Init reads a four-element parameter array and then refreshes three areas: the name,
 * level and attribute rows; a pooled icon list; and a single reused cost entry. Clicking the put
 * button checks the same quality-based cost again before sending the request. The panel hides
 * itself when the manager raises its put event.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Dalnoro.App.Cache;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.App.Utils;
using Dalnoro.UI;

namespace Dalnoro.Module
{
    public class GemstonePutPanel : IGameHotFixPanelInterface
    {
        private List<UILabel> _nameList = new List<UILabel>();
        private List<UILabel> _valueList = new List<UILabel>();
        /// <summary>
        /// Template prefab taken from the PrefabMount; RefreshCost instantiates it only once, under
        /// the need grid.
        /// </summary>
        GameObject GemstonePutCostItem;
        private CommonIcon _icon;
        private UILabel _nameLabel;
        private UILabel _levelLabel;
        private GameObject _maxFlag;
        private UIScrollView _needSv;
        private UIGrid _needGrid;
        private GemstonePutCostItem _costItem;
        private UIScrollView _sv;
        private UIGrid _grid;
        private GameObject _putButton;
        /// <summary>
        /// Pool of icons under the result grid; entries are reused by index, and surplus entries
        /// are hidden rather than destroyed.
        /// </summary>
        private ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>(null);
        private HeroInfo _heroInfo;
        private EquipGemstoneInfo _info;
        /// <summary>
        /// Part and slot index are not used for display; they are passed unchanged to
        /// ReqPutGemstone.
        /// </summary>
        byte _part;
        int _index;
        PrefabMount _mount;
        public override void Awake()
        {
            maskClickClose = false;
            _mount = transform.GetComponent<PrefabMount>();
            GemstonePutCostItem = _mount.GetGameObject("GemstonePutCostItem");
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _levelLabel = transform.Find("LevelLabel").GetComponent<UILabel>();
            _maxFlag = transform.Find("MaxFlag").gameObject;
            Transform attrTs = transform.Find("Attr");
            // Each child of Attr is one attribute row: the child itself is the name label and its
            // ValueLabel child holds the value, so both lists stay index-aligned.
            for (int i = 0; i < attrTs.childCount; i++)
            {
                UILabel curNameLabel = attrTs.GetChild(i).GetComponent<UILabel>();
                _nameList.Add(curNameLabel);
                _valueList.Add(curNameLabel.transform.Find("ValueLabel").GetComponent<UILabel>());
            }

            _needSv = transform.Find("NeedScrollView").GetComponent<UIScrollView>();
            _needGrid = _needSv.transform.Find("Need").GetComponent<UIGrid>();
            _sv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            _putButton = transform.Find("PutButton").gameObject;
            _icon = AssetManager.AddUIComponent<CommonIcon>(transform.Find("Icon").gameObject);
            _icon.SetSize(80, 80);
        }
        public override void Init(object obj = null, bool isResume = false)
        {
            // Expected layout: [0] HeroInfo, [1] EquipGemstoneInfo, [2] byte part, [3] int slot
            // index. A non-array argument keeps the values from the previous call.
            if (obj is object[])
            {
                var paramList = obj as object[];
                _heroInfo = paramList[0] as HeroInfo;
                _info = paramList[1] as EquipGemstoneInfo;
                _part = (byte)paramList[2];
                _index = (int)paramList[3];
            }
            // Nothing is refreshed until a hero has been supplied.
            if (_heroInfo != null)
            {
                var itemDef = ItemDefined.GetInstance().GetItemDefinition(_info.id);
                RefreshUI(itemDef);
                RefreshBack(itemDef);
                RefreshCost();
            }
        }
        private void RefreshCost()
        {
            // The entry is created on the first refresh only; later calls just re-init it. If the
            // new object has no panel yet, it is bound by class name before the cast.
            if (_costItem == null)
            {
                HotfixItem hotfixItem = NGUITools.AddChild(_needGrid.gameObject, GemstonePutCostItem).GetComponent<HotfixItem>();
                if (hotfixItem.panel == null)
                {
                    hotfixItem.InitWithHotfixName(nameof(GemstonePutCostItem));
                }
                _costItem = hotfixItem.panel as GemstonePutCostItem;
            }

            // The cost depends only on the gemstone's quality; OnPutClick computes it the same
            // way, so the check matches what is shown.
            HotProjectDefined.GetOutCost(_info.def.quality, out var costItemId, out var costItemNum);
            _costItem.Init(costItemId, costItemNum);
            // The grid is laid out before the scroll view recentres on the new bounds.
            _needGrid.Reposition();
            _needSv.ResetPosition();
        }
        private void RefreshBack(ItemDefinition itemDef)
        {
            // Without a definition for the experience item, the whole result list is left as it
            // was.
            ItemDefinition gemExpDef = ItemDefined.GetInstance().GetItemDefinition(HotfixItemFixedId.GemstoneExp);
            if (gemExpDef != null)
            {
                // The cast drops any remainder: exp 250 with effectNum1 100 gives 2 experience
                // items, and exp 90 gives 0, so only the gem icon is shown.
                uint gemExpNum = (uint)(_info.exp / gemExpDef.effectNum1);
                int index = 0;
                var backIcon = GetIcon(index);
                backIcon.Init(BagType.Item, itemDef);
                TipsManager.RegisterClick("ItemTipsSkin", backIcon.gameObject, BagType.Item, itemDef);
                // The gem icon always reads Lv.1, whatever the gemstone's current level.
                backIcon.numLabel = "Lv.1";
                if (gemExpNum > 0)
                {
                    index++;
                    var expIcon = GetIcon(index);
                    expIcon.Init(BagType.Item, gemExpDef);
                    TipsManager.RegisterClick("ItemTipsSkin", expIcon.gameObject, BagType.Item, gemExpDef);
                    expIcon.numLabel = TextUtil.ShowGetNum(gemExpNum);
                }
                // index now equals the number of icons used (1 or 2); every pooled icon from there
                // on is hidden.
                index++;
                for (int i = index; i < _iconList.Count; i++)
                {
                    _iconList[i].gameObject.SetActive(false);
                }
                _grid.Reposition();
                _sv.ResetPosition();
            }
        }
        /// <summary>
        /// Returns the pooled icon at index. When index is at or past the pool size, it creates a
        /// new 90x90 icon under the grid and appends it. Callers request indices in order from 0,
        /// and the returned icon is always activated.
        /// </summary>
        private CommonIcon GetIcon(int index)
        {
            CommonIcon item = null;
            if (index < _iconList.Count)
            {
                item = _iconList[index];
            }
            else
            {
                item = AssetManager.AddUIComponent<CommonIcon>(_grid.gameObject);
                item.SetSize(90, 90);
                _iconList.Add(item);
            }
            item.gameObject.SetActive(true);
            item.isTrigger = true;
            return item;
        }
        private void RefreshUI(ItemDefinition itemDef)
        {
            _nameLabel.text = itemDef.name;
            _icon.Init(BagType.Item, itemDef);
            _levelLabel.text = "Lv." + _info.level;
            _maxFlag.SetActive(_info.isMax);
            var def = _info.def;
            if (def != null)
            {
                // Row 0 shows the base attribute and row 1 the camp-specific bonus; any further
                // rows are hidden. With no def, the rows keep their previous text.
                if (_nameList.Count > 0)
                {
                    SetAttr(_nameList[0], _valueList[0], def.baseAttr, def.baseValue);
                }
                if (_nameList.Count > 1)
                {
                    SetAttr(_nameList[1], _valueList[1], def.exCampAttr, def.exCampValue, def.exCamp);
                }
                for (int i = 2; i < _nameList.Count; i++)
                {
                    _nameList[i].gameObject.SetActive(false);
                }
            }
        }
        /// <summary>
        /// Hides the row when type is null or empty. With a nonzero camp, the camp name is appended
        /// to the value, and both labels are grayed when the hero's camp differs, e.g. a camp-2
        /// bonus on a camp-1 hero. If no attribute definition is found, the row stays visible with
        /// its old text.
        /// </summary>
        private void SetAttr(UILabel nameLabel, UILabel valueLabel, string type, double value, byte camp = 0)
        {
            if (string.IsNullOrEmpty(type))
            {
                nameLabel.gameObject.SetActive(false);
                return;
            }
            nameLabel.gameObject.SetActive(true);
            var def = AttributeDefined.GetInstance().GetAttributeDefinition(type);
            if (def != null)
            {
                nameLabel.text = def.typeName;
                if (camp != 0)
                {
                    string valueText = $"+{AttributeDefined.GetInstance().GetShowValue(def, value)}({UnitCamp.GetName(camp)})";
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
                    valueLabel.text = "+" + AttributeDefined.GetInstance().GetShowValue(def, value);
                }
            }
        }
        private string GetGray(string text)
        {
            // Wraps the text in NGUI colour tags; each opening tag is closed by its own [-].
            return $"[C][999999]{text}[-][-]";
        }
        public override void OnClose(GameObject button = null)
        {

        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            // Mirrors OnEnable, so the handlers do not stack when the panel is shown again.
            UIEventListener.Get(_putButton).onClick -= OnPutClick;
            GemstoneManager.OnPutGemstone -= OnPutGemstone;
            _iconList.OnDisable();
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_putButton).onClick += OnPutClick;
            GemstoneManager.OnPutGemstone += OnPutGemstone;
        }

        private void OnPutGemstone(HeroInfo obj)
        {
            // Any put event closes the panel, whichever hero it reports.
            UIManager.HideModule(HotfixUIModuleName.GemstonePutPanel, true);
        }

        private void OnPutClick(GameObject go)
        {
            HotProjectDefined.GetOutCost(_info.def.quality, out var costItemId, out var costItemNum);
            // This is the same check as the cost label. On a shortfall no request is sent, and a
            // one-second tip built from a localized format names the missing item.
            if (ItemManager.GetItemCount(costItemId) >= costItemNum)
            {
                GemstoneManager.ReqPutGemstone(_heroInfo, _part, _index, _info);
            }
            else
            {
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("{0}不足"), ItemDefined.GetInstance().GetItemName(costItemId)), 1f);
            }
        }

        public override void Start()
        {

        }
    }
}
