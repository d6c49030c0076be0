/*
 * Fills one attribute row of the inscription enhance list with the attribute name, looked up by
 * its type, and the value, formatted by AttributeDefined.GetShowValue for that definition.
 */
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    public class EquipSwitchArtifactEnhanceGroupItem : Hotfix.IGameHotFixItemInterface
    {
        private UILabel _nameLabel;
        private UILabel _valueLabel;

        public override void Awake()
        {
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _valueLabel = transform.Find("Value").GetComponent<UILabel>();
        }

        /// <summary>
        /// EquipSwitchArtifactEnhanceGroup calls this for each shown row. Awake must have run
        /// first, or both labels are unset.
        /// </summary>
        public void Init(AttributeDefinition attrDef, double value)
        {
            _nameLabel.text = AttributeDefined.GetInstance().GetName(attrDef.type);
            _valueLabel.text = AttributeDefined.GetInstance().GetShowValue(attrDef, value);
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
