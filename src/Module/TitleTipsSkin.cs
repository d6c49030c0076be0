/*
 * Shows a title's tip: its description, an animated icon loaded from "Dynamic/HeadBorder", and up
 * to one row per attribute it grants. Awake collects the prefab's numbered attribute rows once.
 * Init accepts either an item id, which it looks up as a TITLE customization entry, or a ready
 * definition, and passes it to RefreshSelectTitle. RefreshSelectTitle fills rows from the
 * definition's comma-separated attribute data and hides the rows it does not use.
 */
namespace Dalnoro.Module
{
    using UnityEngine;
    using Dalnoro.Hotfix;
    using Dalnoro.App.UI;
    using System.Collections.Generic;
    using Dalnoro.App.Loader;
    using Dalnoro.Defined;
    using Dalnoro.Enums;
    public class TitleTipsSkin : IGameHotFixTipsSkinInterface
    {
        private UIGrid _titleGroup;
        private UIDynamicLoader _loader;
        private UIPanel _panel;
        private List<UILabel> _nameLabels = new List<UILabel>();
        private List<UILabel> _valueLabels = new List<UILabel>();
        private UILabel _desLabel;
        private UIWidget _bg1;


        public override void Awake()
        {
            _titleGroup = transform.Find("TitleGroup").GetComponent<UIGrid>();
            // Looks up children named AttrLabel0, AttrLabel1, and so on, up to the child count.
            // Missing names are skipped, so the two lists stay aligned with each other but not
            // with the child numbering.
            for (int i=0;i< _titleGroup.transform.childCount;i++)
            {
                var attrLabel = _titleGroup.transform.Find("AttrLabel" + i);
                if (attrLabel!=null)
                {
                    _nameLabels.Add(attrLabel.GetComponent<UILabel>());
                    _valueLabels.Add(attrLabel.Find("ValueLabel").GetComponent<UILabel>());
                }
            }

            _loader = transform.Find("TitleIcon").AddComponent<UIDynamicLoader>();
            // Gives the loaded icon a sort order one above its panel, so that it draws over the
            // tip's other widgets.
            _loader.offsetOrder = 1;
            _panel = transform.GetComponentInParent<UIPanel>();
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _bg1 = transform.Find("Bg").GetComponent<UIWidget>();
        }
  
        public override void Init(object obj = null, bool isResume = false)
        {
            if (obj is uint)
            {
                RefreshSelectTitle(CustomizeShowDefined.GetInstance().GetDefinitionByItemId(CustomizeShowType.TITLE, (uint)obj));
            }
            else if (obj is CustomizeShowDefinition)
            {
                RefreshSelectTitle(obj as CustomizeShowDefinition);
            }
        }
        public override int GetWidth()
        {
            if (_bg1!=null)
            {
                return _bg1.width;
            }
            return 0;
        }
        /// <summary>
        /// A null definition returns at once and leaves the previous content on screen. The
        /// attribute types and values come as parallel comma lists. For example, "a,b" with "10,5"
        /// fills two rows and hides the rest. If either key is missing or the counts differ, i
        /// stays 0 and every row is hidden.
        /// </summary>
        private void RefreshSelectTitle(CustomizeShowDefinition def)
        {
            if (def == null) return;
            
            _desLabel.text = def.spDes;
            _loader.gameObject.SetActive(true);
            _titleGroup.gameObject.SetActive(true);
            _loader.Init(_loader.gameObject, _panel, "Dynamic/HeadBorder", def.resId, false);
            var i = 0;
            if (def.passHotData.TryGetValue("attrTypes", out string attrTypes) && def.passHotData.TryGetValue("attrValues",out string attrValues))
            {
                var attrTypesArr = attrTypes.ToStringArray(',');
                var attrValuesArr = attrValues.ToDoubleArray(',');
                if (attrTypesArr!=null && attrValuesArr!=null && attrTypesArr.Length == attrValuesArr.Length)
                {
                    for (; i < attrTypesArr.Length; i++)
                    {
                        UILabel nl = _nameLabels[i];
                        nl.gameObject.SetActive(true);
                        var attr = AttributeDefined.GetInstance().GetAttributeDefinition(attrTypesArr[i]);
                        // If an attribute type is unknown, its row stays visible but keeps
                        // whatever text it had before.
                        if (attr!=null)
                        {
                            nl.text = attr.typeName;
                            _valueLabels[i].text = AttributeDefined.GetInstance().GetShowValue(attr, attrValuesArr[i]);
                        }
                    }
                }
            }
            // Starts at the first unused row, because i is kept from the fill loop above.
            for (int j = i; j < _nameLabels.Count; j++)
            {
                _nameLabels[j].gameObject.SetActive(false);
            }
            _titleGroup.Reposition();
        }

        public override void OnClose(GameObject button = null)
        { 
        }

        public override void OnDestory()
        { 
        }

        public override void OnDisable()
        {
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }
    }
}
