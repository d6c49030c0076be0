// Stand-in for the client's EquipUtil: equipment attribute text and comparison.
using System.Text;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.App.Property
{
    public static class EquipUtil
    {
        // One "name +value" line per base attribute of the equipment.
        public static string GetEquipAttrList(EquipDefinition equipDef)
        {
            StringBuilder sb = new StringBuilder();
            if (equipDef == null || equipDef.typeList == null)
            {
                return string.Empty;
            }
            AttributeDefined attrs = AttributeDefined.GetInstance();
            for (int i = 0; i < equipDef.typeList.Length && i < equipDef.baseList.Count; i++)
            {
                if (sb.Length > 0)
                {
                    sb.Append('\n');
                }
                sb.Append(attrs.GetName(equipDef.typeList[i])).Append(" +").Append(attrs.GetShowValue(attrs.GetAttributeDefinition(equipDef.typeList[i]), equipDef.baseList[i]));
            }
            return sb.ToString();
        }

        // Higher quality is better; at equal quality, higher rank.
        public static bool IsBetterEquip(EquipInfo current, EquipInfo old)
        {
            if (current == null || current.definition == null)
            {
                return false;
            }
            if (old == null || old.definition == null)
            {
                return true;
            }
            if (current.definition.quality != old.definition.quality)
            {
                return current.definition.quality > old.definition.quality;
            }
            return current.definition.rank > old.definition.rank;
        }

        // The equipment's base attributes, one row each of baseList (made as needed) in baseColor; rows left over are hidden.
        public static void ShowEquipInfo(EquipAttrGroup attrGroup, EquipDefinition equipDef, HeroInfo heroInfo, uint attrId, Color baseColor, Color activationColor, Color notColor, Color desColor)
        {
            int count = 0;
            for (; equipDef != null && equipDef.typeList != null && count < equipDef.typeList.Length && count < equipDef.baseList.Count; count++)
            {
                if (count == attrGroup.baseList.Count)
                {
                    attrGroup.AddLabel(attrGroup, attrGroup.baseList);
                }
                attrGroup.baseList[count].gameObject.SetActive(true);
                ShowOnesAttr(equipDef.typeList[count], (float)equipDef.baseList[count], attrGroup.baseList[count], baseColor);
            }
            for (int i = count; i < attrGroup.baseList.Count; i++)
            {
                attrGroup.baseList[i].gameObject.SetActive(false);
            }
        }

        public static void ShowOnesAttr(string type, float value, EquipAttrLabel label, Color color)
        {
            if (label == null)
            {
                return;
            }
            AttributeDefined attrs = AttributeDefined.GetInstance();
            label.label.text = attrs.GetName(type);
            label.valueLabel.text = attrs.GetShowValue(attrs.GetAttributeDefinition(type), value);
            label.label.color = color;
            label.valueLabel.color = color;
        }
    }
}
