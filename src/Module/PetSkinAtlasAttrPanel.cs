/*
 * Lists every activated pet-skin atlas bonus and a combined attribute summary. Init asks
 * PetSkinManager for the activated definitions and fills one pooled PetSkinAtlasAttrItem row per
 * definition. Meanwhile SetAttr folds each definition's attributes into a shared total dictionary,
 * and its conditional extras into per-condition groups. GetAttrString then turns those totals into
 * the value label's text. Flat attributes are summed, and percentage attributes, marked by a
 * non-empty baseType, are compounded as factors. The help button is wired in OnEnable/OnDisable
 * and opens a description panel.
 */
using System;
using Dalnoro.App;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using System.Collections.Generic;
using System.Text;
using Dalnoro.App.Pet;

namespace Dalnoro.Module
{
    public class PetSkinAtlasAttrPanel : IGameHotFixItemInterface
    {
        /// <summary>
        /// Row pool reused across Init calls. Index i always shows activated definition i, and
        /// surplus rows are only hidden.
        /// </summary>
        List<PetSkinAtlasAttrItem> _itemList = new List<PetSkinAtlasAttrItem>();

        /// <summary>
        /// Row template obtained from the PrefabMount in Awake, and cloned by GetItem when the pool
        /// is too short.
        /// </summary>
        UnityEngine.GameObject PetSkinAtlasAttrItem;

        private PrefabMount _mount;
        private UIScrollView _sv;
        private UIGrid _grid;
        private UnityEngine.GameObject _all;
        private UILabel _nameLabel;
        private UILabel _valueLabel;//value一定要每行加"  "空格
        private UILabel _noLabel;
        private UnityEngine.GameObject _helpButton;

        public override void Awake()
        {
            _mount = transform.GetComponent<PrefabMount>();
            PetSkinAtlasAttrItem = _mount.GetGameObject("PetSkinAtlasAttrItem");
            
            _sv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            _all = transform.Find("All").gameObject;
            _nameLabel = _all.transform.Find("NameLabel").GetComponent<UILabel>();
            _valueLabel = _all.transform.Find("ValueLabel").GetComponent<UILabel>();
            _noLabel = transform.Find("NoLabel").GetComponent<UILabel>();
            _helpButton = transform.Find("HelpButton").gameObject;
        }

        public void Init()
        {
            List<PetClothesAtlasAttrDefinition> atlasAttrs = PetSkinManager.ActivationAtlasAttr();
            // With no activated definitions, only the empty-state label shows and the summary
            // block is hidden.
            _noLabel.gameObject.SetActive(atlasAttrs.Count <= 0);
            _all.SetActive(atlasAttrs.Count > 0);
            // Both collections are rebuilt on every Init, so totals never carry over from an
            // earlier call.
            Dictionary<string, double> attrDict = new Dictionary<string, double>();
            List<PetSkinAtlasAttrExInfo> exList = new List<PetSkinAtlasAttrExInfo>();
            for (int i = 0; i < atlasAttrs.Count; ++i)
            {
                PetSkinAtlasAttrItem item = GetItem(i);
                item.gameObject.SetActive(true);
                item.Init(atlasAttrs[i]);
                SetAttr(atlasAttrs[i], attrDict, exList);
            }

            // Rows left from an earlier, longer list are hidden rather than destroyed, so they can
            // be reused later.
            for (int i = atlasAttrs.Count; i < _itemList.Count; ++i)
            {
                _itemList[i].gameObject.SetActive(false);
            }
            // Reposition and ResetPosition run after all activation changes, so the grid lays out
            // only visible rows and the scroll starts at the top.
            _grid.Reposition();
            _sv.ResetPosition();
            _valueLabel.text = GetAttrString(attrDict, exList);
        }

        PetSkinAtlasAttrItem GetItem(int index)
        {
            if (index < _itemList.Count)
            {
                PetSkinAtlasAttrItem item = _itemList[index];
                item.gameObject.SetActive(true);
                return item;
            }
            // The new row is a child of the grid. The hotfix panel is bound by type name only when
            // the prefab has none yet. Appending it keeps the pool index aligned with the
            // requested index.
            HotfixItem hotfixItem = NGUITools.AddChild(_grid.gameObject, PetSkinAtlasAttrItem).GetComponent<HotfixItem>();
            if (hotfixItem.panel == null)
            {
                hotfixItem.InitWithHotfixName(typeof(PetSkinAtlasAttrItem).Name);
            }
            PetSkinAtlasAttrItem i = hotfixItem.panel as PetSkinAtlasAttrItem;
            _itemList.Add(i);
            return i;
        }

        /// <summary>
        /// Attribute ids and values are parallel arrays, so only the shorter length is used. For
        /// example, 3 types and 2 values add 2 entries. Ids with no AttributeDefinition are
        /// skipped. An empty baseType means a flat value, and anything else means a percentage.
        /// </summary>
        void SetAttr(PetClothesAtlasAttrDefinition def, Dictionary<string, double> attrDict, List<PetSkinAtlasAttrExInfo> exList)
        {
            if (def.attrType != null && def.attrValue != null)
            {
                int len = Math.Min(def.attrType.Length, def.attrValue.Length);
                for (int i = 0; i < len; ++i)
                {
                    AttributeDefinition d = AttributeDefined.GetInstance().GetAttributeDefinition(def.attrType[i]);
                    if (d != null)
                    {
                        if (string.IsNullOrEmpty(d.baseType))
                        {
                            SetValue(attrDict, def.attrType[i], def.attrValue[i]);
                        }
                        else
                        {
                            SetPercentage(attrDict, def.attrType[i], def.attrValue[i]);
                        }
                    }
                }
            }

            if (def.exAttr != null && def.exValue != null)
            {
                // Extras are grouped by the (exType, exParams) pair, so definitions with the same
                // condition merge into one group.
                PetSkinAtlasAttrExInfo ex = exList.Find((PetSkinAtlasAttrExInfo p) => p.Find(def));
                if (ex == null)
                {
                    ex = new PetSkinAtlasAttrExInfo(def);
                    exList.Add(ex);
                }

                int exLen = Math.Min(def.exAttr.Length, def.exValue.Length);
                for (int i = 0; i < exLen; ++i)
                {
                    AttributeDefinition d = AttributeDefined.GetInstance().GetAttributeDefinition(def.exAttr[i]);
                    if (d != null)
                    {
                        if (string.IsNullOrEmpty(d.baseType))
                        {
                            SetValue(ex.attrDict, def.exAttr[i], def.exValue[i]);
                        }
                        else
                        {
                            SetPercentage(ex.attrDict, def.exAttr[i], def.exValue[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Flat values add up. For example, 10 and then 5 for the same key gives 15.
        /// </summary>
        public static void SetValue(Dictionary<string, double> attrDict, string type, double value)
        {
            if (attrDict.ContainsKey(type))
            {
                attrDict[type] += value;
            }
            else
            {
                attrDict[type] = value;
            }
        }
        /// <summary>
        /// Percentages are stored as growth factors and multiplied. For example, 0.1 and then 0.2
        /// give 1.1 × 1.2 = 1.32, which SetStr later shows as 0.32, not 0.3.
        /// </summary>
        static void SetPercentage(Dictionary<string, double> attrDict, string type, double value)
        {
            if (attrDict.ContainsKey(type))
            {
                attrDict[type] *= (1 + value);
            }
            else
            {
                attrDict[type] = value + 1;
            }
        }

        /// <summary>
        /// Base totals are joined with two spaces, with none before the first. Every extra entry
        /// gets a leading two-space separator, even when there are no base totals, followed by its
        /// camp name in parentheses.
        /// </summary>
        string GetAttrString(Dictionary<string, double> attrDict, List<PetSkinAtlasAttrExInfo> exList)
        {
            StringBuilder sb = new StringBuilder();
            bool first = true;
            foreach (KeyValuePair<string, double> item in attrDict)
            {
                if (!first)
                {
                    sb.Append("  ");
                }
                first = false;
                SetStr(sb, item);
            }

            for (int i = 0; i < exList.Count; ++i)
            {
                foreach (KeyValuePair<string, double> item in exList[i].attrDict)
                {
                    sb.Append("  ");
                    // para is always passed to UnitCamp.GetName, whatever the group's type.
                    sb.Append(string.Format("({0})", UnitCamp.GetName(exList[i].para)));//衣物光系 阵营
                    SetStr(sb, item);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Uses one of three formats: a fallback for an unknown key, the type name with the shown
        /// value for flat attributes, or the base type's name for percentages.
        /// </summary>
        static void SetStr(StringBuilder sb, KeyValuePair<string, double> item)
        {
            AttributeDefinition def = AttributeDefined.GetInstance().GetAttributeDefinition(item.Key);
            if (def == null)
            {
                sb.Append(string.Format(LangDefined.GetText("???+{0}"), item.Value));
            }
            else if (string.IsNullOrEmpty(def.baseType))
            {
                sb.Append(string.Format(LangDefined.GetText("{0}+{1}"), def.typeName, AttributeDefined.GetInstance().GetShowValue(def, item.Value)));
            }
            else
            {
                // Subtracting 1 undoes the factor form stored by SetPercentage and returns the net
                // percentage.
                sb.Append(string.Format(LangDefined.GetText("{0}+{1}"), AttributeDefined.GetInstance().GetName(def.baseType), AttributeDefined.GetInstance().GetShowValue(def, item.Value - 1)));
            }
        }

        /// <summary>
        /// The grouping key (type, para) for conditional extras, plus that group's own accumulated
        /// totals, built with the same flat and percentage rules.
        /// </summary>
        public class PetSkinAtlasAttrExInfo
        {
            public byte type;//取值范围pb.BuffParaType
            public byte para;//如果type是pb.BuffParaType.UNIT_CAMP 则para是取值范围pet-shared.CAMP
            public Dictionary<string, double> attrDict = new Dictionary<string, double>();
            public PetSkinAtlasAttrExInfo(PetClothesAtlasAttrDefinition def)
            {
                this.type = def.exType;
                this.para = def.exParams;
            }

            /// <summary>
            /// Two definitions match only when both exType and exParams are equal.
            /// </summary>
            public bool Find(PetClothesAtlasAttrDefinition def)
            {
                if (def.exType == this.type && def.exParams == this.para)
                {
                    return true;
                }
                return false;
            }
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            // Pairs with the subscription in OnEnable, so repeated enabling does not stack
            // handlers.
            UIEventListener.Get(_helpButton).onClick -= OnHelpClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_helpButton).onClick += OnHelpClick;
        }

        void OnHelpClick(UnityEngine.GameObject go)
        {
            // Opens "DesPanel" with the text definition stored under "PetSkinAttr".
            Dalnoro.App.UI.UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("PetSkinAttr"));
        }

        public override void Start()
        {

        }
    }
}
