/*
 * Fills one attribute row: Init looks up the attribute definition for the type key, shows its
 * display name, and has AttributeDefined format the raw value for the second label.
 */
using Qingame.Sproto;
using UnityEngine;

using Dalnoro.App;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class PetNewClothesAttr : IGameHotFixItemInterface
    {
        private UILabel _nameLabel;
        private UILabel _valueLabel;


        public override void Awake()
        {
            _nameLabel = transform.Find("Label").GetComponent<UILabel>();
            _valueLabel = transform.Find("PreLabel").GetComponent<UILabel>();
        }

        /// <summary>
        /// Awake has to run first, since both labels are found there. The value is passed
        /// unchanged, and its display form is left to GetShowValue.
        /// </summary>
        public void Init(string type, float value)
        {
            AttributeDefinition def = AttributeDefined.GetInstance().GetAttributeDefinition(type);
            _nameLabel.text = def.typeName;
            _valueLabel.text = AttributeDefined.GetInstance().GetShowValue(def, value);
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
