/*
 * Fills a fixed set of attribute rows from a fetter definition. Init binds to the existing
 * children of root. Each child is a value label with a "Label" child holding the name, so the two
 * lists stay index-aligned. ShowAttr writes the base attributes first, then the extra ones with
 * the definition's extra-type suffix, into consecutive rows and hides the unused rows. Attributes
 * beyond the child count are dropped.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    public class HeroNexusDetailAttrGroup
    {
        public Transform transform;

        private UIGrid grid;

        List<UILabel> attrNames = new List<UILabel>();
        List<UILabel> attrValues=new List<UILabel>();

        public void Init(Transform root)
        {
            transform = root;
            grid = root.GetComponent<UIGrid>();
            for (int i=0;i< root.childCount;i++)
            {
                var valueLabel = root.GetChild(i).GetComponent<UILabel>();
                attrValues.Add(valueLabel);
                var nameLabel = valueLabel.transform.Find("Label").GetComponent<UILabel>();
                attrNames.Add(nameLabel);
            }
        }
        public void ShowAttr(HeroFetterDefiniton def)
        {
            int index = 0;
            //基础属性
            if (def.baseAttr != null && def.baseAttr.Length > 0 && def.baseValue != null && def.baseValue.Length > 0)
            {
                // Pairs are taken up to the shorter array; 3 attribute ids with 2 values fill 2
                // rows.
                var max = Mathf.Min(def.baseValue.Length, def.baseAttr.Length);
                // The index carries over into the extra-attribute loop, and both loops stop once
                // the rows run out.
                for (int i = 0; i < max&& attrValues.Count>index; i++, index++)
                {
                    attrValues[index].gameObject.SetActive(true);
                    AttributeDefinition attrDef = AttributeDefined.GetInstance().GetAttributeDefinition(def.baseAttr[i]);
                    attrNames[index].text = AttributeDefined.GetInstance().GetName(attrDef.type);
                    attrValues[index].text = "+" +
                        AttributeDefined.GetInstance().GetShowValue(attrDef, def.baseValue[i].ToDouble());
                }
            }
            //附加属性
            var type = def.GetExTypeString();
            if (def.exAttr != null && def.exAttr.Length > 0 && def.exValue != null && def.exValue.Length > 0)
            {
                var max = Mathf.Min(def.exValue.Length, def.exAttr.Length);
                for (int i = 0; i < max && attrValues.Count > index; i++, index++)
                {
                    attrValues[index].gameObject.SetActive(true);
                    AttributeDefinition attrDef = AttributeDefined.GetInstance().GetAttributeDefinition(def.exAttr[i]);
                    attrNames[index].text = AttributeDefined.GetInstance().GetName(attrDef.type);
                    attrValues[index].text = string.Format("+{0}{1}",
                        AttributeDefined.GetInstance().GetShowValue(attrDef, def.exValue[i].ToDouble()),
                        type);
                }
            }
            // Rows past the last written index are hidden, so rows left over from a longer
            // definition do not linger.
            for (int i = index; i < attrValues.Count; i++)
            {
                attrValues[i].gameObject.SetActive(false);
            }
        }
    }
}
