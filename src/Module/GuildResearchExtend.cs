/*
 * Shows the extended research panel for one profession value, filling every research item from
 * ResearchExtendManager's level list. The lowest-level item is selected and passed to
 * OnItemSelect. A grid of label pairs lists the attributes granted by each entry's current level,
 * and the name label shows the profession name with the lowest level across all entries. The reset
 * button opens the reset panel, or shows a tip when the first entry is at level zero.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Guild;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class GuildResearchExtend : IGameHotFixItemInterface
    {
        UILabel _nameLabel;
        PreviewLoad _researchBg;
        GameObject _resetBtn;
        List<GuildResearchItem> _itemList;
        byte _pro;

        TabBar _researchTabBar;
        List<UILabel> _attrNames = new List<UILabel>();
        List<UILabel> _attrValues = new List<UILabel>();

        public System.Action<object> OnItemSelect;

        void DispatchItemSelect(object obj)
        {
            if (OnItemSelect != null)
            {
                OnItemSelect(obj);
            }
        }

        public override void Awake()
        {
            _itemList = new List<GuildResearchItem>();

            _researchBg = transform.Find("BigBg").AddComponent<PreviewLoad>();
            _resetBtn = transform.Find("ResetButton").gameObject;
            // Items are collected as Item0, Item1, ... before the TabBar is added to the same
            // node, so list position matches the tab index; every child must follow that naming.
            Transform tab = transform.Find("ResearchTabBar");
            for (int i = 0; i < tab.childCount; i++)
            {
                GuildResearchItem item = tab.Find("Item" + i).AddComponent<GuildResearchItem>();
                _itemList.Add(item);
            }

            _researchTabBar = transform.Find("ResearchTabBar").AddComponent<TabBar >();
            _researchTabBar.Initialize("Item");

            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();

            // Each ShowGrid child ItemN supplies one name label and one value label, and the two
            // lists stay index-aligned. Their length caps how many attributes can be displayed.
            Transform tr = transform.Find("ShowGrid");
            for (int i = 0; i < tr.transform.childCount; i++)
            {
                Transform item = tr.Find("Item" + i);
                _attrNames.Add(item.Find("NameLabel").GetComponent<UILabel>());
                _attrValues.Add(item.Find("CurrentLabel").GetComponent<UILabel>());
            }
        }

        public void Init(byte pro)
        {
            _pro = pro;
            // The background id is the profession value offset by 100.
            _researchBg.Init("Preview/ResearchBg", 100 + (uint)_pro);
            RefreshResearchItems();
        }

        void RefreshResearchItems()
        {
            List<GuildResearchLevelInfo> levelInfos = ResearchExtendManager.GetLevelInfoList(_pro);
            int index = 0;
            // Starting at uint.MaxValue lets any real level win the first comparison. Because the
            // comparison is strict, ties keep the earliest item: levels 2, 1, 1 select index 1.
            uint level = uint.MaxValue;
            GuildResearchItem selectItem = null;
            if (levelInfos != null)
            {
                for (int i = 0; i < _itemList.Count; i++)
                {
                    GuildResearchLevelInfo info = levelInfos[i];
                    _itemList[i].Init(info);
                    _itemList[i].SetGray(false);
                    if (info.level < level)
                    {
                        level = info.level;
                        index = i;
                        selectItem = _itemList[i];
                    }
                }
            }

            // With a null list no item is initialized and nothing is dispatched, but index stays
            // 0, so the first tab is still selected.
            _researchTabBar.SelectIndex = index;

            if (selectItem != null)
            {
                DispatchItemSelect(selectItem);
            }

            RefreshAttr();
        }

        void RefreshAttr()
        {
            // When no info matches the profession, no label on the panel is updated.
            GuildResearchInfo info = ResearchExtendManager.infoList.Find(p => p.pro == _pro);
            if (info != null)
            {
                uint level = uint.MaxValue;
                int index = 0;
                for (int i = 0; i < info.levelList.Count; i++)
                {
                    GuildResearchLevelInfo levelinfo = info.levelList[i];
                    // level ends as the minimum across all entries and feeds the name label.
                    if (level > levelinfo.level)
                    {
                        level = levelinfo.level;
                    }
                    if (levelinfo.currentLvDef != null)
                    {
                        for (int j = 0; j < levelinfo.currentLvDef.attrType.Length; j++)
                        {
                            // index advances for every attribute, even past the last slot or when
                            // its definition is missing. Such attributes are not shown, and a slot
                            // passed over for a missing definition keeps its earlier text and
                            // visibility.
                            if (index < _attrNames.Count)
                            {
                                AttributeDefinition def = AttributeDefined.GetInstance().GetAttributeDefinition(levelinfo.currentLvDef.attrType[j]);
                                if (def != null)
                                {
                                    _attrNames[index].gameObject.SetActive(true);
                                    _attrValues[index].gameObject.SetActive(true);
                                    _attrNames[index].text = def.typeName;
                                    _attrValues[index].text = AttributeDefined.GetInstance().GetShowValue(def, levelinfo.currentLvDef.attrValue[j]);
                                }

                            }
                            index++;
                        }
                    }
                }
                // Slots after the last used index are hidden, so attributes left from a previous
                // refresh disappear.
                for (int i = index; i < _attrNames.Count; i++)
                {
                    _attrNames[i].gameObject.SetActive(false);
                    _attrValues[i].gameObject.SetActive(false);
                }
                _nameLabel.text = string.Format(LangDefined.GetText("{0}灵阶:{1}"), UnitProfession.GetName(_pro), level);
            }
        }

        void OnResetClick(GameObject go)
        {
            GuildResearchInfo info = ResearchExtendManager.infoList.Find(p => p.pro == _pro);
            // Only the first entry's level is checked, and the reset panel receives a third
            // element, true, after the false flag and the info.
            if (info != null && info.levelList[0].level != 0)
                UIManager.ShowModule("GuildResearchResetPanel", new object[] { false, info, true });
            else
                UIManager.ShowFloatTips(LangDefined.GetText("当前研究等级为0，无需重置"), 1f);
        }

        #region MonoBehaviour 
        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            // Attach and detach are paired, so re-enabling the panel does not stack click
            // handlers.
            UIEventListener.Get(_resetBtn).onClick -= OnResetClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_resetBtn).onClick += OnResetClick;
        }



        public override void Start()
        {

        }

        #endregion
    }
}
