/*
 * Renders one row of the pet skin atlas bonus list. The name label shows the required skin level
 * and count from a PetClothesAtlasAttrDefinition. The value label shows one string built from its
 * base attribute pairs followed by its camp-specific extra pairs. Each pair is written as name
 * plus value, and unknown attribute types fall back to a question-mark name with the raw value.
 */
using System;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class PetSkinAtlasAttrItem : IGameHotFixItemInterface
    {
        private UILabel _nameLabel;
        private UILabel _valueLabel;

        public override void Awake()
        {
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _valueLabel = transform.Find("ValueLabel").GetComponent<UILabel>();
        }

        /// <summary>
        /// Fills both labels from def; Awake must have run so the labels are found.
        /// </summary>
        public void Init(PetClothesAtlasAttrDefinition def)
        {
            _nameLabel.text = string.Format(LangDefined.GetText("拥有{0}级装束{1}件"), def.unlockLevel, def.unlockParams);
            _valueLabel.text = GetAttrString(def);
        }

        /// <summary>
        /// Builds the value text. Each list is read only up to the shorter of its type and value
        /// arrays, and a null array skips that list. Example: three base types and two values gives
        /// two base entries.
        /// </summary>
        private string GetAttrString(PetClothesAtlasAttrDefinition def)
        {
            var sb = new System.Text.StringBuilder();
            if (def.attrType != null && def.attrValue != null)
            {
                int length = Math.Min(def.attrType.Length, def.attrValue.Length);
                for (int i = 0; i < length; i++)
                {
                    var attr = AttributeDefined.GetInstance().GetAttributeDefinition(def.attrType[i]);
                    // Base entries are separated by two spaces, with none before the first.
                    if (i != 0)
                    {
                        sb.Append("  ");
                    }

                    if (attr == null)
                    {
                        sb.Append(string.Format(LangDefined.GetText("???+{0}"), def.attrValue[i]));
                    }
                    else if (string.IsNullOrEmpty(attr.baseType))
                    {
                        sb.Append(string.Format(LangDefined.GetText("{0}+{1}"), attr.typeName, AttributeDefined.GetInstance().GetShowValue(attr, def.attrValue[i])));
                    }
                    else
                    {
                        sb.Append(string.Format(LangDefined.GetText("{0}+{1}"), AttributeDefined.GetInstance().GetName(attr.baseType), AttributeDefined.GetInstance().GetShowValue(attr, def.attrValue[i])));
                    }
                }
            }
            
            if (def.exAttr != null && def.exValue != null)
            {
                int length = Math.Min(def.exAttr.Length, def.exValue.Length);
                for (int i = 0; i < length; i++)
                {
                    var attr = AttributeDefined.GetInstance().GetAttributeDefinition(def.exAttr[i]);
                    // Every extra entry is prefixed by two spaces and the camp name from exParams,
                    // so with no base entries the text starts with spaces.
                    sb.Append("  ");
                    sb.Append(string.Format("({0})", UnitCamp.GetName(def.exParams)));
                    if (attr == null)
                    {
                        sb.Append(string.Format(LangDefined.GetText("???+{0}"), def.exValue[i]));
                    }
                    else if (string.IsNullOrEmpty(attr.baseType))
                    {
                        sb.Append(string.Format(LangDefined.GetText("{0}+{1}"), attr.typeName, AttributeDefined.GetInstance().GetShowValue(attr, def.exValue[i])));
                    }
                    else
                    {
                        sb.Append(string.Format(LangDefined.GetText("{0}+{1}"), AttributeDefined.GetInstance().GetName(attr.baseType), AttributeDefined.GetInstance().GetShowValue(attr, def.exValue[i])));
                    }
                }
            }
            return sb.ToString();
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
