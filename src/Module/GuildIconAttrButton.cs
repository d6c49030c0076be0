/*
 * Shows the current guild's icon and, when the icon is tapped, a popup listing that icon's
 * attributes. Awake collects one value/name label pair for each child of the attribute grid and
 * records the background's authored height. RefreshUI looks up the definition for
 * GuildManager.currentGuildInfo.guildIcon and hides the icon when that definition has no
 * attributes. It fills the popup only while the container is active. Tapping the icon opens the
 * popup and refreshes it, and tapping the container closes it; both click handlers exist only
 * between OnEnable and OnDisable.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Guild;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class GuildIconAttrButton : IGameHotFixItemInterface
    {
        private IconLoad _icon;
        private List<UILabel> _attrNameLabels = new List<UILabel>();
        private List<UILabel> _attrValueLabels = new List<UILabel>();
        private GuildIconDefinition _def;
        private UILabel _nameLabel;
        private GameObject _attrContainer;
        private UIGrid _attrGrid;
        private UIWidget _bg;
        /// <summary>
        /// Authored full-size height of the background, the base from which RefreshUI subtracts the
        /// unused rows.
        /// </summary>
        private int defaultBgHeight;

        public override void Awake()
        {
            _icon = transform.Find("Icon").AddComponent<IconLoad>();
            _attrContainer = transform.Find("AttrContainer").gameObject;
            _nameLabel = _attrContainer.transform.Find("NameLabel").GetComponent<UILabel>();
            _attrGrid = _attrContainer.transform.Find("AttrGrid").GetComponent<UIGrid>();
            _bg = _attrContainer.transform.Find("Bg").GetComponent<UIWidget>();
            // Grid children must be named AttrLabel0, AttrLabel1 and so on, each with a Label
            // child; the child count caps how many attributes can be shown.
            for (int i = 0; i < _attrGrid.transform.childCount; i++)
            {
                _attrValueLabels.Add(_attrGrid.transform.Find("AttrLabel" + i).GetComponent<UILabel>());
                _attrNameLabels.Add(_attrGrid.transform.Find("AttrLabel" + i + "/Label").GetComponent<UILabel>());
            }

            defaultBgHeight = _bg.height;
        }

        public void Init()
        {
            // Closing the popup first means the following RefreshUI only sets up the icon and
            // skips the label work.
            _attrContainer.SetActive(false);
            RefreshUI();
        }

        public void RefreshUI()
        {
            GuildIconDefinition def = GuildIconDefined.GetInstance().GetDefinition(GuildManager.currentGuildInfo.guildIcon);
            _def = def;
            // A missing definition, or one with no attributes, hides the icon entirely and leaves
            // the popup contents as they were.
            if (def == null || def.attrType == null || def.attrType.Length == 0)
            {
                _icon.gameObject.SetActive(false);
                return;
            }

            _icon.gameObject.SetActive(true);
            _icon.Init("Icon/Guild", def.resId);
            // OnIconClick activates the container before calling RefreshUI, so a tap always takes
            // this branch.
            if (_attrContainer.activeInHierarchy)
            {
                _nameLabel.text = _def.name;
                for (int i = 0; i < _attrValueLabels.Count; i++)
                {
                    if (i < _def.attrType.Length)
                    {
                        _attrValueLabels[i].gameObject.SetActive(true);
                        AttributeDefinition attrDef = AttributeDefined.GetInstance().GetAttributeDefinition(_def.attrType[i]);
                        // attrValue is read with the same index as attrType, so it must be at
                        // least as long.
                        _attrValueLabels[i].text = AttributeDefined.GetInstance().GetShowValue(attrDef, _def.attrValue[i]);
                        _attrNameLabels[i].text = attrDef.typeName;
                    }
                    else
                    {
                        _attrValueLabels[i].gameObject.SetActive(false);
                    }
                }

                _attrGrid.Reposition();
                // Shrinks the background by one cell per unused slot: default height 300,
                // cellHeight 40, 4 slots and 2 attributes give 300 - 40 * 2 = 220.
                _bg.SetDimensions(_bg.width, (int) (defaultBgHeight - _attrGrid.cellHeight * (_attrValueLabels.Count - _def.attrType.Length)));
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_icon.gameObject).onClick -= OnIconClick;
            UIEventListener.Get(_attrContainer).onClick -= OnContainerClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_icon.gameObject).onClick += OnIconClick;
            UIEventListener.Get(_attrContainer).onClick += OnContainerClick;
        }

        private void OnContainerClick(GameObject go)
        {
            _attrContainer.SetActive(false);
        }

        private void OnIconClick(GameObject go)
        {
            _attrContainer.SetActive(true);
            RefreshUI();
        }

        public override void Start()
        {
        }
    }
}
